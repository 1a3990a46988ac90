/*
 * Snaps a horizontal row of equal-width pages to whole-page positions. Construct measures the
 * pages once. OnBeginDrag, OnDrag and OnEndDrag, called by the event system or forwarded by other
 * components, move _scrollRoot with the finger and then pick a page. ScrollTo or ScrollImmediately
 * then move the row to -page × _pageWidth. Every position change goes through OnScroll, which
 * reports the fractional page, and a completed move reports the page index; Update times each drag
 * so a fast flick can turn a page.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HorizontalScrollSnap : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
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
    private float _dragMultiple = 1.0f;

    public event Callback<float> OnScrollCallback;
    public event Callback<int> OnScrollFinishCallback;
    public event Callback OnPointerDownCallback;

    private static readonly float ScrollDuration = 0.3f;
    private static readonly float MinScrollSpeed = 2000.0f;
    private static readonly float DragFactor = 1.0f;

    public RectTransform ScrollRoot
    {
        get
        {
            return _scrollRoot;
        }
    }

    public int PageIndex
    {
        get
        {
            return _pageIndex;
        }
    }

    /// <summary>
    /// Must run before any drag or scroll, because positions are turned into pages by dividing by
    /// _pageWidth. It needs a HorizontalLayoutGroup and pages as wide as child 0: spacing 20 plus
    /// width 300 gives 320, and four pages give _totalPageWidth 960, so valid x runs from 0 to
    /// -960. _dragMultiple rescales pointer pixels to Configs.StandardScreenWidth.
    /// </summary>
    public void Construct()
    {
        // Page width is spacing plus the width of the first page.
        _pageWidth = _scrollRoot.GetComponent<HorizontalLayoutGroup>().spacing + _scrollRoot.GetChild(0).GetComponent<RectTransform>().rect.width;
        _pageCount = _scrollRoot.transform.childCount;
        _totalPageWidth = _pageWidth * (_pageCount - 1);
        _dragMultiple = Configs.StandardScreenWidth * DragFactor / Screen.width;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _scrollTween.SafeKill();
        _scrollDeltaX = 0.0f;
        _scrollTime = 0.0f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        float deltaX = eventData.delta.x * _dragMultiple;
        _scrollDeltaX += deltaX;

        // Past either end the step is damped by how far out the row is. At x = 80 with _pageWidth
        // 320, InverseLerp(160, 0, 80) is 0.5; from half a page out it is 0, and the row stops
        // following the finger.
        if (_scrollRoot.anchoredPosition.x > 0.0f)
        {
            OnScroll(_scrollRoot.anchoredPosition.x + deltaX * Mathf.InverseLerp(_pageWidth * 0.5f, 0.0f, _scrollRoot.anchoredPosition.x));
        }
        else if (_scrollRoot.anchoredPosition.x < -_totalPageWidth)
        {
            OnScroll(_scrollRoot.anchoredPosition.x + deltaX * Mathf.InverseLerp(-_pageWidth * 0.5f, 0.0f, _scrollRoot.anchoredPosition.x + _totalPageWidth));
        }
        else
        {
            OnScroll(_scrollRoot.anchoredPosition.x + deltaX);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Releasing nearer another page snaps there. Otherwise a flick above MinScrollSpeed turns
        // one page: 300 units in 0.1 s is 3000 per second, and a rightward (positive) drag goes
        // back a page.
        int nearestPage = NearestPage();

        if (nearestPage == _pageIndex)
        {
            int delta = 0;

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
        // With x = -500 and _pageWidth 320 this gives 1.5625, which rounds to page 2 and is then
        // clamped into range.
        int page = Mathf.RoundToInt(-_scrollRoot.anchoredPosition.x / _pageWidth);
        return Mathf.Clamp(page, 0, _pageCount - 1);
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

    public void ScrollTo(int page)
    {
        page = Mathf.Clamp(page, 0, _pageCount - 1);
        _pageIndex = page;
        _scrollTween.SafeKill();
        // OnScroll runs on every tween step, and OnScrollFinish runs only if the tween completes,
        // not when a new drag kills it.
        _scrollTween = DOVirtual.Float(_scrollRoot.anchoredPosition.x, page * -_pageWidth, ScrollDuration, OnScroll).OnComplete(OnScrollFinish);
    }

    public void ScrollImmediately(int page)
    {
        page = Mathf.Clamp(page, 0, _pageCount - 1);
        _pageIndex = page;
        OnScroll(page * -_pageWidth);
        OnScrollFinish();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPointerDownCallback.SafeInvoke();
    }

    private void OnDestroy()
    {
        _scrollTween.SafeKill();
    }
}
