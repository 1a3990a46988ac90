/*
 * Builds and scrolls the stage button grids for the stage selection screen. One group per unlocked
 * zone is spawned under the first child, spaced HorizontalDistance apart, and the whole root
 * slides with the page scroller. Zones and stages are addressed 1-based, mapping to group list
 * index zone - 1 and child index stage - 1. Callers can hide or show a zone's group vertically and
 * lock, rebuild or animate single stage buttons.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class StageSelectionZoneButtons : MonoBehaviour
{
    private static readonly float HideHeight = 600f;
    private static readonly float ShowDuration = 0.5f;
    private static readonly float HorizontalDistance = 2000f;

    private Transform _rootTransform;
    private List<Transform> _zoneButtonRoots = new List<Transform>();

    public void Init()
    {
        StageSelection.Instance.HorizontalScrollSnap.OnScrollCallback += OnScroll;
        Construct();
    }

    public void Construct()
    {
        if (_rootTransform == null)
        {
            _rootTransform = transform.GetChild(0);
        }

        int numZone = StageDataManager.NumZoneUnlocked();
        // Starts from the groups already made, so calling Construct again only adds groups for
        // newly unlocked zones.
        for (int i = _zoneButtonRoots.Count; i < numZone; i++)
        {
            SpawnZoneStageButtons(i + 1);
        }
    }

    private void SpawnZoneStageButtons(int zoneIndex)
    {
        var zone = PrefabFactory.Instance.StageButtonGroup.CreateLocal(_rootTransform).transform;

        // Zone 1 sits at x 0, zone 2 at 2000, zone 3 at 4000.
        zone.localPosition = new Vector3((zoneIndex - 1) * HorizontalDistance, 0, 0);
        _zoneButtonRoots.Add(zone);

        // ZoneStages is indexed from 0, so zone 1 reads entry 0.
        int numStage = Configs.ZoneStages[zoneIndex - 1];
        for (int i = 0; i < numStage; i++)
        {
            var stageButton = Instantiate(PrefabFactory.Instance.StageButton, zone).GetComponent<StageButton>();
            stageButton.Construct(zoneIndex, i + 1);
        }
    }

    private void OnScroll(float pageLerp)
    {
        // pageLerp 2 moves the root to -2000, bringing zone 2's group to the centre.
        _rootTransform.SetLocalPositionX((-pageLerp + 1) * HorizontalDistance);
    }

    public void HideZone(int zone)
    {
        Transform rootZone = _zoneButtonRoots[zone - 1];
        // Hiding drops the group 600 units; ShowZone moves up relative to the current position, so
        // it expects a group already hidden once.
        rootZone.SetLocalPositionY(rootZone.localPosition.y - HideHeight);
    }

    public void ShowZone(int zone)
    {
        Transform rootZone = _zoneButtonRoots[zone - 1];
        rootZone.DOLocalMoveY(rootZone.localPosition.y + HideHeight, ShowDuration)
            .SetEase(Ease.OutBack);
    }

    public void PlayUnlockStage(int zone, int stage, Callback onComplete)
    {
        // When the button is not there the callback still runs, so callers waiting on it go on.
        if (!CheckStageButtonExist(zone, stage))
        {
            onComplete.SafeInvoke();
            return;
        }

        var stageButton = _zoneButtonRoots[zone - 1].GetChild(stage - 1).GetComponent<StageButton>();
        stageButton.PlayUnlock(onComplete);
    }

    public void LockStage(int zone, int stage)
    {
        if (CheckStageButtonExist(zone, stage))
        {
            var stageButton = _zoneButtonRoots[zone - 1].GetChild(stage - 1).GetComponent<StageButton>();
            stageButton.SetLockUI();
        }
    }

    public void ReInitZoneButtons(int zoneIndex)
    {
        for (int i = 1; i <= Configs.ZoneStages[zoneIndex - 1]; i++)
        {
            ReInitStageButton(zoneIndex, i);
        }
    }

    public void ReInitStageButton(int zone, int stage)
    {
        if (CheckStageButtonExist(zone, stage))
        {
            var stageButton = _zoneButtonRoots[zone - 1].GetChild(stage - 1).GetComponent<StageButton>();
            stageButton.Construct(zone, stage);
        }
    }

    private bool CheckStageButtonExist(int zone, int stage)
    {
        // Out-of-range zone or stage numbers return false rather than being used as indices.
        if (zone > _zoneButtonRoots.Count || stage > _zoneButtonRoots[zone - 1].childCount)
        {
            return false;
        }

        return true;
    }
}
