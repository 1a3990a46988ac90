/*
 * Init shows the booster's icon and subscribes to both booster-added events; either event rereads
 * the total owned from GamePrefs, ignoring the event's count, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One booster of the inventory row: its icon and how many the player owns.
/// </summary>
public class BoosterButton : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private Text _txtCount;

    private Booster _booster;

    public void Init(Booster booster)
    {
        _booster = booster;
        _icon.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconBooster(booster);
        Messenger.AddListener<int, Booster, Vector3>(EventID.AddBoosterPos, OnAddBoosterPos);
        Messenger.AddListener<int, Booster>(EventID.AddBoosterDirect, OnAddBoosterDirect);
        UpdateCount();
    }

    /// <summary>
    /// A booster of any kind refreshes this button too, since the event's booster is not compared
    /// with _booster; the text is always the stored total, never a sum of counts.
    /// </summary>
    private void OnAddBoosterPos(int count, Booster booster, Vector3 position)
    {
        UpdateCount();
    }

    private void OnAddBoosterDirect(int count, Booster booster)
    {
        UpdateCount();
    }

    private void UpdateCount()
    {
        _txtCount.text = GamePrefs.GetTotalBooster(_booster).ToString();
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<int, Booster, Vector3>(EventID.AddBoosterPos, OnAddBoosterPos);
        Messenger.RemoveListener<int, Booster>(EventID.AddBoosterDirect, OnAddBoosterDirect);
    }
}
