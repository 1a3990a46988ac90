/*
 * Tints a background Image between zone colors as the page scroller moves. Entry 0 is the shop
 * page color, entries 1 to ZoneCount come from each zone's config, and the last entry is the
 * coming-soon color.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectionZoneColor : MonoBehaviour
{
    private static readonly Color ZoneShopColor = new Color(0.64705884f, 0.47058824f, 0.78039217f);
    private static readonly Color ZoneComingSoonColor = new Color(0.78431374f, 0.73333335f, 0.70980394f);

    private Color[] _zoneColors;
    private Image _background;

    private void Awake()
    {
        _background = GetComponent<Image>();
        _zoneColors = new Color[6];
        _zoneColors[0] = ZoneShopColor;
        _zoneColors[_zoneColors.Length - 1] = ZoneComingSoonColor;
        for (int i = 1; i <= Configs.ZoneCount; i++)
        {
            _zoneColors[i] = ZoneConfig.Instance.GetZoneData(i).ZoneColor;
        }
    }

    public void Init()
    {
        StageSelection.Instance.HorizontalScrollSnap.OnScrollCallback += OnScroll;
        StageSelection.Instance.HorizontalScrollSnap.OnScrollFinishCallback += OnScrollFinish;
    }

    private void OnScrollFinish(int page)
    {
        // A finished scroll sets the exact color of the page it stopped on.
        OnScroll(page);
    }

    private void OnScroll(float pageLerp)
    {
        // pageLerp 1.25 gives previous 1 and target 2, so the color is 25% of the way from zone
        // 1's color to zone 2's.
        int previous = (int)Mathf.Floor(pageLerp);
        int target = previous + 1;
        // Past the last pair the coming-soon color is held, and before page 0 the shop color is
        // held.
        if (target >= _zoneColors.Length)
        {
            _background.color = _zoneColors[_zoneColors.Length - 1];
        }
        else if (previous < 0)
        {
            _background.color = _zoneColors[0];
        }
        else
        {
            _background.color = Color.Lerp(_zoneColors[previous], _zoneColors[target], pageLerp - previous);
        }
    }
}
