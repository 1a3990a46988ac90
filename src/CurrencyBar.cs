using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD counter of coins or gems. Amounts are added at once, or by icons flying from a position
/// to the bar: each icon adds its share when it lands.
/// </summary>
public class CurrencyBar : MonoBehaviour
{
    private static readonly int MaxSpreadIcons = 10;
    private static readonly float SpreadRadius = 1.5f;
    private static readonly float SpreadDuration = 0.3f;
    private static readonly float SpreadInterval = 0.05f;
    private static readonly float FlyDuration = 0.5f;
    private static readonly float PunchScale = 1.2f;
    private static readonly float PunchDuration = 0.1f;

    [SerializeField]
    private Text _text;
    [SerializeField]
    private Transform _icon;
    /// <summary>
    /// Template of the icon that flies to the bar.
    /// </summary>
    [SerializeField]
    private GameObject _flyIcon;

    private int _value;
    private Tween _punchTween;

    public void Construct(int value)
    {
        _value = value;
        UpdateText();
    }

    public void AddDirect(int value)
    {
        _value += value;
        UpdateText();

        _punchTween.SafeKill();
        _icon.localScale = Vector3.one;
        _punchTween = _icon.DOScale(PunchScale, PunchDuration).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
    }

    /// <summary>
    /// Bursts up to ten icons around position, then flies them one by one to the bar; 25 coins in
    /// ten icons land as 3, 3, 3, 3, 3, 2, 2, 2, 2, 2.
    /// </summary>
    public void AddSpread(int value, Vector3 position)
    {
        int count = Mathf.Clamp(value, 1, MaxSpreadIcons);
        for (int i = 0; i < count; ++i)
        {
            int share = value / count + (i < value % count ? 1 : 0);
            Transform icon = CreateFlyIcon(position);
            Vector3 spread = position + new Vector3(Random.Range(-SpreadRadius, SpreadRadius), Random.Range(-SpreadRadius, SpreadRadius));

            Sequence sequence = DOTween.Sequence().SetUpdate(true);
            sequence.Append(icon.DOMove(spread, SpreadDuration).SetEase(Ease.OutSine));
            sequence.AppendInterval(i * SpreadInterval);
            sequence.Append(icon.DOMove(_icon.position, FlyDuration).SetEase(Ease.InSine));
            sequence.OnComplete(() => OnIconLanded(icon, share));
        }
    }

    /// <summary>
    /// One icon flies straight from position to the bar in duration seconds.
    /// </summary>
    public void AddSingleLinear(int value, Vector3 position, float duration)
    {
        Transform icon = CreateFlyIcon(position);
        icon.DOMove(_icon.position, duration).SetEase(Ease.Linear).SetUpdate(true)
            .OnComplete(() => OnIconLanded(icon, value));
    }

    private void OnDestroy()
    {
        _punchTween.SafeKill();
    }

    private Transform CreateFlyIcon(Vector3 position)
    {
        GameObject icon = _flyIcon.Create(transform, position);
        icon.SetActive(true);
        return icon.transform;
    }

    private void OnIconLanded(Transform icon, int value)
    {
        Destroy(icon.gameObject);
        AddDirect(value);
    }

    private void UpdateText()
    {
        _text.text = _value.ToString();
    }
}
