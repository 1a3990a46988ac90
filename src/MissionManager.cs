/*
 * Chooses, saves and feeds events to the single active mission. Init loads the mission tables from
 * MissionConfig and restores saved state from GamePrefs. The CurrentMission getter then creates a
 * mission on demand. It hands out the fixed start missions in order first. After that it picks
 * random ones, filtered by level, by what was already picked and by not repeating the previous
 * action and target. Changes to the start index, the picked indices and the mission state are
 * written back to GamePrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using Cydavia.Common;

public static class MissionManager
{
    /// <summary>
    /// Indices into _missions already handed out in the current random round. The list is cleared
    /// when a round runs dry.
    /// </summary>
    private static List<int> _selectedIndices = new List<int>();

    private static MissionData[] _startMissions;
    private static MissionData[] _missions;
    private static int[] _randomIndices;
    /// <summary>
    /// The next start mission to hand out, or -1 once the start sequence is over.
    /// </summary>
    private static int _startNextIndex;

    private static Mission _currentMission;

    /// <summary>
    /// The action and target of the current mission, or -1 when there is none. IsValid rejects
    /// candidates that match them.
    /// </summary>
    private static int _lastAction = -1;
    private static int _lastTarget = -1;

    public static Mission CurrentMission
    {
        get
        {
            // Reads the field rather than the property. It creates a mission only once missions
            // are unlocked, and saves the new mission at once.
            if (_currentMission == null && MissionUnlocked)
            {
                MissionData data = GetNextMission();
                if (data != null)
                {
                    CurrentMission = Mission.Create(data);
                    GamePrefs.MissionJson = _currentMission.Serialize();
                }
            }
            return _currentMission;
        }
        private set
        {
            _currentMission = value;
            if (_currentMission != null)
            {
                _lastAction = (int)_currentMission.Action;
                _lastTarget = _currentMission.TargetId;
            }
            else
            {
                _lastAction = -1;
                _lastTarget = -1;
            }
        }
    }

    public static void Init()
    {
        _startMissions = SingletonScriptableObject<MissionConfig>.Instance.StartMissions;
        _missions = SingletonScriptableObject<MissionConfig>.Instance.Missions;
        _randomIndices = Utils.CreateIndices(_missions.Length);

        string selectedIndices = GamePrefs.MissionSelectedIndices;
        // A saved list of picked indices means the random phase has already begun. The start
        // sequence is then treated as over, whatever start index was saved.
        if (string.IsNullOrEmpty(selectedIndices))
        {
            _startNextIndex = GamePrefs.MissionStartNextIndex;
            // A saved index past the end is reset to -1 and saved back, for example 3 when there
            // are three start missions.
            if (_startNextIndex >= _startMissions.Length)
            {
                _startNextIndex = -1;
                GamePrefs.MissionStartNextIndex = _startNextIndex;
            }
        }
        else
        {
            _startNextIndex = -1;
        }
        JsonHelper.Deserialize(selectedIndices, _selectedIndices);

        string mission = GamePrefs.MissionJson;
        if (!string.IsNullOrEmpty(mission))
        {
            CurrentMission = Mission.Deserialize(mission);
        }

        Messenger.AddListener<Mission>(EventID.MissionProgressChanged, OnMissionProgressChanged, true);
    }

    private static bool MissionUnlocked
    {
        get
        {
            // Unlocking depends only on GamePrefs.GetStar(1, 2) returning zero or more.
            return GamePrefs.GetStar(1, 2) >= 0;
        }
    }

    private static void OnMissionProgressChanged(Mission mission)
    {
        // Progress of any other mission object is not saved.
        if (mission == _currentMission)
        {
            GamePrefs.MissionJson = _currentMission.Serialize();
        }
    }

    private static MissionData GetNextMission()
    {
        if (_startNextIndex >= 0)
        {
            // Worked case with three start missions: index 2 hands out the third one and advances
            // to 3. That equals the length, so the index becomes -1, and the saved value is
            // updated to match.
            if (_startNextIndex <= _startMissions.Length - 1)
            {
                MissionData data = _startMissions[_startNextIndex++];
                if (_startNextIndex == _startMissions.Length)
                {
                    _startNextIndex = -1;
                }
                GamePrefs.MissionStartNextIndex = _startNextIndex;
                return data;
            }
            else
            {
                _startNextIndex = -1;
                GamePrefs.MissionStartNextIndex = _startNextIndex;
            }
        }
        return GetRandomMission();
    }

    private static MissionData GetRandomMission()
    {
        // When no candidate fits, the round resets. The level cap rises by one, up to
        // Mission.LevelCount, the picked list is cleared, and the search repeats.
        while (true)
        {
            int maxLevel = GamePrefs.MissionMaxLevel;
            int index = GetRandomMissionIndex(maxLevel);
            if (index >= 0)
            {
                _selectedIndices.Add(index);
                GamePrefs.MissionSelectedIndices = JsonHelper.Serialize(_selectedIndices);
                return _missions[index];
            }
            else
            {
                if (maxLevel < Mission.LevelCount)
                {
                    GamePrefs.MissionMaxLevel++;
                }
                _selectedIndices.Clear();
                GamePrefs.MissionSelectedIndices = string.Empty;
            }
        }
    }

    private static int GetRandomMissionIndex(int maxLevel)
    {
        _randomIndices.Shuffle();
        int count = _randomIndices.Length;
        for (int i = 0; i < count; i++)
        {
            int index = _randomIndices[i];
            if (_selectedIndices.Contains(index))
            {
                continue;
            }

            MissionData data = _missions[index];
            // Levels are zero-based and the cap is one-based. With MissionMaxLevel 2, levels 0 and
            // 1 pass and level 2 is skipped.
            if ((int)data.Level + 1 > maxLevel)
            {
                continue;
            }

            if (IsValid(data))
            {
                return index;
            }
        }
        return -1;
    }

    private static bool IsValid(MissionData mission)
    {
        // Rejects a mission with the same action and target as the current one, so the same
        // mission is not offered twice in a row.
        if (mission.IsSame(_lastAction, _lastTarget))
        {
            return false;
        }
        if (!mission.IsUnlocked())
        {
            return false;
        }
        if (mission.Action == MissionAction.Misc)
        {
            switch (mission.MiscTarget)
            {
                case MiscTarget.RateGame:
                    return !GamePrefs.RatedGame;
                case MiscTarget.LikeFacebook:
                    return !GamePrefs.LikedFacebook;
            }
        }
        return true;
    }

    public static bool ReplaceMission()
    {
        // Runs while the old mission is still current, so its action and target are what IsValid
        // compares against.
        MissionData data = GetNextMission();
        if (data != null)
        {
            Mission mission = Mission.Create(data);
            if (mission != null)
            {
                CurrentMission = mission;
                GamePrefs.MissionJson = mission.Serialize();
                return true;
            }
        }
        return false;
    }

    public static void OnPlayerAttack(SkillTarget target)
    {
        // Uses the field, so an event that arrives before any mission exists is dropped instead of
        // creating one.
        if (_currentMission != null)
        {
            _currentMission.OnPlayerAttack(target);
        }
    }

    public static void OnDiscover(DiscoveryTarget target)
    {
        if (_currentMission != null)
        {
            _currentMission.OnDiscover(target);
        }
    }

    public static void OnRateGame()
    {
        if (_currentMission != null)
        {
            _currentMission.OnRateGame();
        }
    }

    public static void OnLikeFacebook()
    {
        if (_currentMission != null)
        {
            _currentMission.OnLikeFacebook();
        }
    }

    public static void OnGetDailyReward()
    {
        if (_currentMission != null)
        {
            _currentMission.OnGetDailyReward();
        }
    }

    public static void OnUpgradeSkill()
    {
        if (_currentMission != null)
        {
            _currentMission.OnUpgradeSkill();
        }
    }

    public static void OnUseBooster()
    {
        if (_currentMission != null)
        {
            _currentMission.OnUseBooster();
        }
    }

    public static void OnHitCheckpoint()
    {
        if (_currentMission != null)
        {
            _currentMission.OnHitCheckpoint();
        }
    }
}
