/*
 * Fills one stats row of the shop inspector with a title, an icon, a base value and an optional
 * "+N" gain. Every Construct overload, and ConstructLock, calls InitUI first. InitUI shows the
 * row, picks the background colours, places the type's icon, sets the title and resets the base
 * text to white. Each overload then fills in its own text and may override that colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopInspectorStats : MonoBehaviour {

    /// <summary>
    /// Channels are 0–255 values scaled to Unity's 0–1 range. The Plus pair tints rows that show a
    /// gain, and the Normal pair tints all other rows.
    /// </summary>
    private static readonly Color PlusColorNumber = new Color(57f / 255, 206f / 255, 0f);
    private static readonly Color PlusColorIcon = new Color(34f / 255, 130f / 255, 0f);
    private static readonly Color NormalColorNumber = new Color(224f / 255, 187f / 255, 134f / 255);
    private static readonly Color NormalColorIcon = new Color(186f / 255, 137f / 255, 73f / 255);

    [Header("UI Reference")]
    [SerializeField]
    private Text _txtTitle;
    [SerializeField]
    private Text _txtBase;
    [SerializeField]
    private Text _txtPlus;
    [SerializeField]
    private Image _iconBG;
    [SerializeField]
    private Image _numberBG;

    public void Construct(ShopInspectorStatsType type, int baseStats, int plusStats) {
        InitUI(type, plusStats > 0);
        // With no base but a positive gain, the gain alone is shown in green as the main number;
        // for example, base 0 and plus 5 shows "5". Otherwise "+N" appears only when plus is above
        // 0, though its text is still set, to "+0", while hidden.
        if (baseStats <= 0 && plusStats > 0) {
            _txtBase.color = Color.green;
            _txtBase.text = plusStats.ToString();
            _txtPlus.gameObject.SetActive(false);
        }
        else {
            _txtBase.text = baseStats.ToString();
            _txtPlus.gameObject.SetActive(plusStats > 0);
            _txtPlus.text = string.Format("+{0}", plusStats);
        }
    }

    public void Construct(ShopInspectorStatsType type, int baseStats) {
        InitUI(type, false);
        _txtBase.text = baseStats.ToString();
        _txtPlus.gameObject.SetActive(false);
    }

    /// <summary>
    /// Setting the colour after InitUI overrides its white reset, and isBetter also chooses the
    /// gain background colours.
    /// </summary>
    public void Construct(ShopInspectorStatsType type, string message, bool isBetter) {
        InitUI(type, isBetter);
        _txtBase.color = isBetter ? Color.green : Color.white;
        _txtBase.text = message;
        _txtPlus.gameObject.SetActive(false);
    }

    public void ConstructLock(ShopInspectorStatsType type, bool isPlus) {
        // Uses the Lock type's icon and colours, then overwrites the title InitUI set with the
        // requested type's title.
        InitUI(ShopInspectorStatsType.Lock, isPlus);
        _txtTitle.text = ShopConfig.Instance.GetInspectorData(type).Title;
        _txtBase.text = "Locked";
        _txtPlus.gameObject.SetActive(false);
    }

    private void InitUI(ShopInspectorStatsType type, bool isPlus) {
        gameObject.SetActive(true);
        _iconBG.color = isPlus ? PlusColorIcon : NormalColorIcon;
        _numberBG.color = isPlus ? PlusColorNumber : NormalColorNumber;
        var statsData = ShopConfig.Instance.GetInspectorData(type);
        _iconBG.transform.DestroyChildren();
        statsData.Icon.CreateLocal(_iconBG.transform);
        _txtTitle.text = statsData.Title;
        _txtBase.color = Color.white;
    }
}
