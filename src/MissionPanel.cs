/*
 * Hosts a compact and a full mission panel as children and sequences them through hide callbacks.
 * By default, hiding one panel shows the other. Completing or replacing the mission runs a chain
 * of full-panel shows, reward effects and delays. MissionManager supplies replacement missions,
 * and SyncMission rebinds both panels to the new current mission.
 */
using DG.Tweening;
using UnityEngine;

public class MissionPanel : MonoBehaviour
{
    private static readonly float NewMissionDelay = 0.5f;

    private Mission _mission;
    private System.Action _doneCallback;
    private MiniMissionPanel _miniPanel;
    private FullMissionPanel _fullPanel;

    private static MissionPanel _instance;

    public static MissionPanel Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    public bool Showing
    {
        get
        {
            StageSelection selection = StageSelection.Instance;
            // Counts as showing whenever stage selection is on any page after the first.
            return selection != null && selection.PageIndex > 0;
        }
    }

    public void Construct(Mission mission, System.Action doneCallback)
    {
        _mission = mission;
        _doneCallback = doneCallback;

        GameObject miniPanel = SingletonScriptableObject<PrefabFactory>.Instance.MiniMissionPanel.CreateUI(transform);
        _miniPanel = miniPanel.GetComponent<MiniMissionPanel>();
        _miniPanel.Construct(mission);
        _miniPanel.QuickHide();

        GameObject fullPanel = SingletonScriptableObject<PrefabFactory>.Instance.FullMissionPanel.CreateUI(transform);
        _fullPanel = fullPanel.GetComponent<FullMissionPanel>();
        _fullPanel.Construct(mission);
        _fullPanel.QuickHide();
        // Returns whether a replacement was found. On success the full panel hides, both panels
        // are rebound, and the full panel reappears after NewMissionDelay.
        _fullPanel.ReplaceDelegate = delegate
        {
            bool hasNewMission = MissionManager.ReplaceMission();
            if (hasNewMission)
            {
                _fullPanel.Hide(delegate
                {
                    SyncMission();
                    gameObject.DelayCall(NewMissionDelay, delegate
                    {
                        _fullPanel.Show();
                    });
                });
                return true;
            }
            else
            {
                return false;
            }
        };

        // Default callbacks fire only when a hide has no explicit callback, so they swap between
        // the two panels on plain dismissals.
        _miniPanel.DefaultHideCallback = delegate
        {
            _fullPanel.Show();
        };
        _fullPanel.DefaultHideCallback = delegate
        {
            _miniPanel.Show();
        };

        // A mission that is already completed on entry goes straight to the completion flow. The
        // done callback then fires after the compact panel shows.
        if (!CheckComplete(_doneCallback))
        {
            _miniPanel.Show(_doneCallback);
        }
    }

    public bool CheckComplete(System.Action doneCallback = null)
    {
        if (_mission.IsCompleted)
        {
            _fullPanel.Show(delegate
            {
                OnComplete(delegate
                {
                    // Runs after the next mission appears, or right after the reward if there is
                    // none. Touch is blocked for one second, then the full panel closes and the
                    // compact one shows.
                    _fullPanel.TouchEnabled = false;
                    gameObject.DelayCall(1f, delegate
                    {
                        _fullPanel.TouchEnabled = true;
                        _fullPanel.Hide(delegate
                        {
                            _miniPanel.Show(doneCallback);
                        });
                    });
                });
            });
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OnDestroy()
    {
        gameObject.KillTweens();
        _instance = null;
    }

    public void OnComplete(System.Action callback)
    {
        _fullPanel.TouchEnabled = false;
        // The replacement is picked now, but _mission keeps the finished mission until
        // SyncMission. So OnReward still pays for the finished mission's level.
        bool hasMission = MissionManager.ReplaceMission();
        gameObject.DelayCall(0.5f, delegate
        {
            OnReward(delegate
            {
                _fullPanel.TouchEnabled = true;
                _fullPanel.Hide(delegate
                {
                    // Without a replacement, the callback runs right away instead of after another
                    // show.
                    if (hasMission)
                    {
                        SyncMission();
                        gameObject.DelayCall(NewMissionDelay, delegate
                        {
                            _fullPanel.Show(callback);
                        });
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                });
            });
        });
    }

    private void SyncMission()
    {
        _mission = MissionManager.CurrentMission;
        _miniPanel.Construct(_mission);
        _fullPanel.Construct(_mission);
    }

    private void OnReward(TweenCallback callback)
    {
        SoundManager.PlaySound(SoundID.MissionCollect);
        MissionRewardData rewardData = SingletonScriptableObject<MissionConfig>.Instance.GetReward(_mission.Level);

        Manager.AddCoinPos(rewardData.Coin, _fullPanel.SpawnCoinPosition);

        MissionChest chest = MissionChest.Instance;
        // The number of keys is whatever chest.GetMaxKey returns for the configured amount. With
        // zero, the callback simply runs after the same 1.5 s wait.
        int key = chest.GetMaxKey(rewardData.Key);
        if (key > 0)
        {
            // The positions are read now, before the 1.5 s delay. The key flight then takes
            // another 1.5 s before the callback runs.
            Vector3 startPos = _fullPanel.SpawnKeyPosition;
            Vector3 endPos = chest.KeyPosition;
            gameObject.DelayCall(1.5f, delegate
            {
                StageSelection.Instance.PlayAddKey(key, startPos, endPos, 1.5f, callback);
            });
        }
        else
        {
            gameObject.DelayCall(1.5f, callback);
        }
    }

    public static MissionPanel Create(Transform parent)
    {
        GameObject gameObject = new GameObject("MissionPanel");

        // Stretches to fill the parent with zero offsets and pivots at the top centre.
        RectTransform rectTransform = gameObject.AddComponent<RectTransform>();
        rectTransform.SetParent(parent);
        rectTransform.anchoredPosition3D = Vector3.zero;
        rectTransform.localScale = Vector3.one;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 1f);

        return gameObject.AddComponent<MissionPanel>();
    }
}
