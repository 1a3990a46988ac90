using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission chest in stage selection: mission rewards fill it with keys up to
/// MissionConfig.ChestKey; a full chest unlocks ChestUnlockTime seconds later and an empty one
/// follows. Its state is saved in the GamePrefs MissionChest fields.
/// </summary>
public class MissionChest : MonoBehaviour
{
    [SerializeField]
    private Transform _key;
    [SerializeField]
    private Text _keyText;
    [SerializeField]
    private Text _timeText;

    private static MissionChest _instance;

    public static MissionChest Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Where the keys of a mission reward fly to.
    /// </summary>
    public Vector3 KeyPosition
    {
        get
        {
            return _key.position;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    private void Start()
    {
        UpdateUI();
    }

    /// <summary>
    /// While the full chest waits, counts down; once the time has come, the next chest begins.
    /// </summary>
    private void Update()
    {
        DateTime? unlockTime = GamePrefs.MissionChestUnlockTime;
        if (unlockTime.HasValue)
        {
            float remaining = unlockTime.Value.GetTotalSeconds(Helper.CurrentTime);
            if (remaining > 0f)
            {
                _timeText.text = remaining.ToShortTimeString();
            }
            else
            {
                NextChest();
            }
        }
    }

    /// <summary>
    /// How many of the reward keys the chest has room for (0 when it is full).
    /// </summary>
    public int GetMaxKey(int rewardKeys)
    {
        return Mathf.Clamp(SingletonScriptableObject<MissionConfig>.Instance.ChestKey - GamePrefs.MissionChestKey, 0, rewardKeys);
    }

    /// <summary>
    /// Puts in keys as they land (StageSelection.PlayAddKey); the key that fills the chest starts
    /// the unlock time.
    /// </summary>
    public void AddKey(int count)
    {
        MissionConfig config = SingletonScriptableObject<MissionConfig>.Instance;
        GamePrefs.MissionChestKey = Mathf.Min(GamePrefs.MissionChestKey + count, config.ChestKey);
        if (GamePrefs.MissionChestKey >= config.ChestKey)
        {
            GamePrefs.MissionChestUnlockTime = Helper.CurrentTime.AddSeconds(config.ChestUnlockTime);
        }
        OnKeyChanged();
    }

    /// <summary>
    /// The opened chest pays the coins and gems it holds and is counted; a new id tells the cloud
    /// merge that this is a newer chest.
    /// </summary>
    private void NextChest()
    {
        ChestItem[] items = SingletonScriptableObject<MissionConfig>.Instance.ChestItems;
        for (int i = 0; i < items.Length; i++)
        {
            int value = SingletonScriptableObject<ItemConfig>.Instance.GetItemData(items[i].Type, items[i].Level).Value * items[i].Count;
            if (items[i].Type == ItemType.Coin)
            {
                Manager.AddCoinPos(value, transform.position);
            }
            else if (items[i].Type == ItemType.Gem)
            {
                Manager.AddGemPos(value, transform.position);
            }
        }

        GamePrefs.MissionChestCount++;
        GamePrefs.MissionChestId++;
        GamePrefs.MissionChestKey = 0;
        GamePrefs.MissionChestUnlockTime = null;
        OnKeyChanged();
    }

    private void OnKeyChanged()
    {
        Messenger.Broadcast<int>(EventID.MissionChestKeyChanged, GamePrefs.MissionChestKey);
        UpdateUI();
    }

    private void UpdateUI()
    {
        _keyText.text = string.Format("{0}/{1}", GamePrefs.MissionChestKey, SingletonScriptableObject<MissionConfig>.Instance.ChestKey);
        _timeText.text = string.Empty;
    }
}
