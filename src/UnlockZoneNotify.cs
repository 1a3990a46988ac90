/*
 * Shows a badge that points to the zone that can be unlocked and counts its price down. It grows
 * in on Start, then after the transition counts the shown price from the start price to the new
 * one when the new one is lower. Scrolling toward that zone shrinks it, clicking scrolls there,
 * and finishing a scroll on that zone marks the notice as seen and destroys the badge.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UnlockZoneNotify : MonoBehaviour
{
    public static readonly float TransitionDuration = 0.5f;
    public static readonly float UpdatePriceDuration = 1f;

    [SerializeField] private Text _txtPrice;
    private Tween _scaleTween;
    private Tween _moveTween;
    private Tween _priceTween;

    private bool _hidden;
    /// <summary>
    /// Defaults that Init or InitPrice replace.
    /// </summary>
    private int _startPrice = 500;
    private int _newPrice = 400;
    private int _zoneUnlock = 2;
    private HorizontalScrollSnap _scroll => StageSelection.Instance.HorizontalScrollSnap;

    public void Init(int startPrice, int newPrice, int zoneUnlock)
    {
        _startPrice = startPrice;
        _newPrice = newPrice;
        _zoneUnlock = zoneUnlock;
        _txtPrice.text = startPrice.ToString();
    }

    private void Start()
    {
        var scale = transform.localScale;
        transform.SetScaleXY(0);
        // Auto-kill is off so OnScroll can scrub this tween with Goto after it has finished
        // playing.
        _scaleTween = transform.DOScale(scale, TransitionDuration).SetEase(Ease.OutBack).SetAutoKill(false);
        _moveTween = transform.DOLocalMoveX(transform.localPosition.x + 400f, TransitionDuration * 0.5f).SetEase(Ease.InBack)
            .SetAutoKill(false).Pause();
        // The price countdown waits until the grow-in finishes.
        DOVirtual.DelayedCall(TransitionDuration, OnShow);
        _scroll.OnScrollCallback += OnScroll;
        _scroll.OnScrollFinishCallback += OnScrollFinish;
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        _scroll.ScrollTo(_zoneUnlock);
    }

    private void OnShow()
    {
        if (_newPrice < _startPrice)
        {
            _priceTween = DOVirtual.Float(_startPrice, _newPrice, UpdatePriceDuration, OnUpdatePrice);
        }
    }

    private void OnScrollFinish(int pageIndex)
    {
        if (!_hidden && pageIndex == _zoneUnlock)
        {
            GamePrefs.SeenZoneUnlockNotify = true;
            _hidden = true;
            Destroy(gameObject);
        }
    }

    private void OnScroll(float pageLerp)
    {
        if (pageLerp > _zoneUnlock - 1f)
        {
            // Scrubs the grow-in by scroll position: with zone 2, pageLerp 1.2 goes to 0.3 s of
            // the 0.5 s grow, and from 1.5 on Lerp clamps to 0, so the badge is scaled to nothing.
            _scaleTween.Goto(Mathf.Lerp(0, 1, _zoneUnlock - pageLerp - 0.5f));
        }
        else
        {
            // Two or more pages away the badge is put back at full size.
            _moveTween.Goto(0);
            _scaleTween.Goto(1);
        }
    }

    public void InitPrice(int startPrice, int newPrice)
    {
        _startPrice = startPrice;
        _newPrice = newPrice;
    }

    private void OnUpdatePrice(float x)
    {
        // Rounds the tweened value so the label shows only whole numbers.
        _txtPrice.text = Mathf.RoundToInt(x).ToString();
    }

    private void OnDestroy()
    {
        _moveTween.SafeKill();
        _scaleTween.SafeKill();
        _priceTween.SafeKill();
        // Unsubscribes from the scroller so its events no longer call into this destroyed badge.
        _scroll.OnScrollCallback -= OnScroll;
        _scroll.OnScrollFinishCallback -= OnScrollFinish;
    }
}
