using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A HUD bar (HP, mana) drawn as seeds: one seed per perSeed points of the total, so a bigger
/// total makes a longer bar. The fill shows value/total and eases to each new value.
/// </summary>
public class InfoBar : MonoBehaviour
{
    private static readonly float ChangeDuration = 0.2f;

    [SerializeField]
    private RectTransform _frame;
    [SerializeField]
    private Image _bar;
    [SerializeField]
    private float _seedWidth = 24f;

    private int _total;
    private Tween _tween;

    public void InitInfoBar(int value, int total, int perSeed)
    {
        _total = total;

        // 30 points at 12 per seed make 3 seeds.
        int seeds = Mathf.CeilToInt((float)total / perSeed);
        SetWidth(_frame, seeds * _seedWidth);
        SetWidth(_bar.rectTransform, seeds * _seedWidth);

        _bar.type = Image.Type.Filled;
        _bar.fillMethod = Image.FillMethod.Horizontal;

        _tween.SafeKill();
        _bar.fillAmount = GetFill(value);
    }

    public void ChangeValue(int value)
    {
        _tween.SafeKill();
        // Unscaled, so bars still move in a paused game (the in-game shop refills).
        _tween = DOTween.To(fill => _bar.fillAmount = fill, _bar.fillAmount, GetFill(value), ChangeDuration).SetUpdate(true);
    }

    private void OnDestroy()
    {
        _tween.SafeKill();
    }

    private float GetFill(int value)
    {
        return Mathf.Clamp01((float)value / _total);
    }

    private static void SetWidth(RectTransform rect, float width)
    {
        Vector2 size = rect.sizeDelta;
        size.x = width;
        rect.sizeDelta = size;
    }
}
