using UnityEngine;

/// <summary>
/// Stage progress from the save: which stages are unlocked, their stars, and the checkpoint of
/// the stage being played.
/// </summary>
public static class StageDataManager
{
    static int _maxZone;
    static int _maxStage;

    /// <summary>
    /// Zone and stage of the furthest unlocked stage.
    /// </summary>
    public static int MaxZone
    {
        get { return _maxZone; }
    }

    public static int MaxStage
    {
        get { return _maxStage; }
    }

    /// <summary>
    /// Stage 1-1 is always unlocked. The checkpoint listener is permanent, so it outlives scene
    /// changes.
    /// </summary>
    public static void Init()
    {
        UnlockStage(1, 1);
        UpdateMaxStage();
        Debug.Log(string.Format("StageDataManager: {0} stages unlocked, furthest {1}-{2}", TotalStageUnlocked(), _maxZone, _maxStage));
        Messenger.AddListener<Checkpoint>(EventID.CheckpointTriggered, OnCheckpointTriggered, true);
    }

    static void UpdateMaxStage()
    {
        _maxZone = 1;
        _maxStage = 1;
        for (int zone = 1; zone <= Configs.ZoneCount; zone++)
        {
            for (int stage = 1; stage <= Configs.ZoneStages[zone - 1]; stage++)
            {
                if (GamePrefs.GetStar(zone, stage) >= 0)
                {
                    _maxZone = zone;
                    _maxStage = stage;
                }
            }
        }
    }

    public static StageData GetStageData(int zone, int stage)
    {
        return new StageData(zone, stage);
    }

    public static bool IsLastStageOfZone(int zone, int stage)
    {
        return stage == Configs.ZoneStages[zone - 1];
    }

    /// <summary>
    /// A zone is unlocked with its first stage; pages outside the zones (the shop, coming soon)
    /// are not zones.
    /// </summary>
    public static bool IsZoneUnlocked(int zone)
    {
        return zone >= 1 && zone <= Configs.ZoneCount && GamePrefs.GetStar(zone, 1) >= 0;
    }

    public static int NumZoneUnlocked()
    {
        int count = 0;
        for (int zone = 1; zone <= Configs.ZoneCount; zone++)
        {
            if (IsZoneUnlocked(zone))
            {
                count++;
            }
        }

        return count;
    }

    public static int TotalStageUnlocked()
    {
        int count = 0;
        for (int zone = 1; zone <= Configs.ZoneCount; zone++)
        {
            for (int stage = 1; stage <= Configs.ZoneStages[zone - 1]; stage++)
            {
                if (GamePrefs.GetStar(zone, stage) >= 0)
                {
                    count++;
                }
            }
        }

        return count;
    }

    /// <summary>
    /// Returns true when the stage was locked before.
    /// </summary>
    public static bool UnlockStage(int zone, int stage)
    {
        if (GamePrefs.GetStar(zone, stage) >= 0)
        {
            return false;
        }

        GamePrefs.SetStar(zone, stage, 0);
        UpdateMaxStage();
        return true;
    }

    /// <summary>
    /// Unlocks every stage from 1-1 up to and including the given one.
    /// </summary>
    public static void UnlockToStage(int zone, int stage)
    {
        for (int z = 1; z <= zone; z++)
        {
            int lastStage = z < zone ? Configs.ZoneStages[z - 1] : stage;
            for (int s = 1; s <= lastStage; s++)
            {
                UnlockStage(z, s);
            }
        }
    }

    /// <summary>
    /// After a win, unlocks the next stage of the current zone and marks it for its unlock
    /// animation. The next zone is not unlocked here: zones are bought.
    /// </summary>
    public static void UnlockNextStage()
    {
        int zone = GamePrefs.CurrentZone;
        int stage = GamePrefs.CurrentStage;
        if (!IsLastStageOfZone(zone, stage) && UnlockStage(zone, stage + 1))
        {
            GamePrefs.SetNewUnlockStage(zone, stage + 1);
        }
    }

    /// <summary>
    /// Stars add to those collected before: a stage never loses a star.
    /// </summary>
    public static void SetStar(int zone, int stage, StarFlag star)
    {
        int saved = GamePrefs.GetStar(zone, stage);
        GamePrefs.SetStar(zone, stage, (saved < 0 ? 0 : saved) | (int)star);
        UpdateMaxStage();
    }

    /// <summary>
    /// The saved checkpoint when it belongs to the given stage, otherwise null.
    /// </summary>
    public static CheckpointData GetCurrentCheckpoint(int zone, int stage)
    {
        CheckpointData checkpoint = CheckpointData.Deserialize(GamePrefs.CheckpointJson);
        if (checkpoint != null && checkpoint.Zone == zone && checkpoint.Stage == stage)
        {
            return checkpoint;
        }

        return null;
    }

    public static CheckpointData GetCurrentCheckpoint()
    {
        return GetCurrentCheckpoint(GamePrefs.CurrentZone, GamePrefs.CurrentStage);
    }

    public static void ResetCheckpoint(int zone, int stage)
    {
        if (GetCurrentCheckpoint(zone, stage) != null)
        {
            GamePrefs.CheckpointJson = string.Empty;
        }
    }

    /// <summary>
    /// Saves the player's state at the checkpoint just reached; only one checkpoint is kept, so
    /// reaching one in another stage replaces it.
    /// </summary>
    static void OnCheckpointTriggered(Checkpoint checkpoint)
    {
        Player player = MainGame.MainPlayer;
        var data = new CheckpointData(GamePrefs.CurrentZone, GamePrefs.CurrentStage, checkpoint.Id, (int)Star.CollectedStarFlag,
            CheckpointData.GetPercent(player.Hp, player.TotalHp),
            CheckpointData.GetPercent(player.Mana, player.TotalMana),
            CheckpointData.GetPercent(player.Ammo, player.TotalAmmo),
            GameManager.EnableBoosterShield ? player.ShieldCount : -1,
            GameManager.EnableBoosterMana ? player.ExtraMana : -1,
            GameManager.EnableBoosterDamage);
        GamePrefs.CheckpointJson = data.Serialize();
    }
}
