/*
 * Page-snapping scroller for the zone row, using the same drag, rubber-band and flick rules as
 * HorizontalScrollSnap. It measures the pages in Start and moves _scrollRoot while it is dragged.
 * On release it tweens to a page over 0.2 s, reporting fractional pages and the final index
 * through its events. Unlike HorizontalScrollSnap, it has no public way to change pages and does
 * not scale drag deltas by screen width.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ZoneScroll : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    [SerializeField] private RectTransform _scrollRoot;

    private Tween _scrollTween;
    private float _pageWidth;
    private float _totalPageWidth;
    private float _scrollDeltaX;
    private float _scrollTime;
    private int _pageCount;
    private int _pageIndex;
    private float _pageLerp;

    private static readonly float DragFactor = 0.9f;
    private static readonly float ScrollDuration = 0.2f;
    private static readonly float MinScrollSpeed = 2000.0f;

    public event Callback<float> OnScrollCallback;
    public event Callback<int> OnScrollFinishCallback;

    void Start()
    {
        // Measured in Start, so no drag or scroll works before Start has run. It needs a
        // HorizontalLayoutGroup and at least one child whose width every page shares.
        _pageWidth = _scrollRoot.GetComponent<HorizontalLayoutGroup>().spacing + _scrollRoot.GetChild(0).GetComponent<RectTransform>().rect.width;
        _pageCount = _scrollRoot.transform.childCount;
        _totalPageWidth = _pageWidth * (_pageCount - 1);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _scrollTween.SafeKill();
        _scrollDeltaX = 0.0f;
        _scrollTime = 0.0f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The flick distance sums raw deltas, while in-range movement below is scaled by
        // DragFactor. A 100-unit drag moves the row 90 units but counts 100 toward flick speed.
        _scrollDeltaX += eventData.delta.x;

        // Outside the page range the step is damped toward zero as the row nears half a page past
        // the end.
        if (_scrollRoot.anchoredPosition.x > 0.0f)
        {
            OnScroll(_scrollRoot.anchoredPosition.x + eventData.delta.x * Mathf.InverseLerp(_pageWidth * 0.5f, 0.0f, _scrollRoot.anchoredPosition.x));
        }
        else if (_scrollRoot.anchoredPosition.x < -_totalPageWidth)
        {
            OnScroll(_scrollRoot.anchoredPosition.x + eventData.delta.x * Mathf.InverseLerp(-_pageWidth * 0.5f, 0.0f, _scrollRoot.anchoredPosition.x + _totalPageWidth));
        }
        else
        {
            OnScroll(_scrollRoot.anchoredPosition.x + eventData.delta.x * DragFactor);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        int nearestPage = NearestPage();

        if (nearestPage == _pageIndex)
        {
            int delta = 0;

            // A flick above MinScrollSpeed units per second turns one page only when the release
            // is still nearest the current page; rightward drags go back a page.
            if (Mathf.Abs(_scrollDeltaX / _scrollTime) > MinScrollSpeed)
            {
                delta = _scrollDeltaX > 0.0f ? -1 : 1;
            }

            ScrollTo(_pageIndex + delta);
        }
        else
        {
            ScrollTo(nearestPage);
        }
    }

    private void Update()
    {
        if (_scrollTime < 10.0f)
        {
            _scrollTime += Time.deltaTime;
        }
    }

    private int NearestPage()
    {
        int page = Mathf.RoundToInt(-_scrollRoot.anchoredPosition.x / _pageWidth);
        return Mathf.Clamp(page, 0, _pageCount - 1);
    }

    private void ScrollTo(int page)
    {
        page = Mathf.Clamp(page, 0, _pageCount - 1);
        _pageIndex = page;
        _scrollTween.SafeKill();
        _scrollTween = DOVirtual.Float(_scrollRoot.anchoredPosition.x, page * -_pageWidth, ScrollDuration, OnScroll).OnComplete(OnScrollFinish);
    }

    private void OnScroll(float x)
    {
        _scrollRoot.anchoredPosition = new Vector2(x, 0.0f);
        _pageLerp = -_scrollRoot.anchoredPosition.x / _pageWidth;
        OnScrollCallback.SafeInvoke(_pageLerp);
    }

    private void OnScrollFinish()
    {
        OnScrollFinishCallback.SafeInvoke(_pageIndex);
    }

    void OnDestroy()
    {
        _scrollTween.SafeKill();
    }
}
