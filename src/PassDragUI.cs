/*
 * Decides per drag whether the motion is clearly horizontal or vertical, and from then on forwards
 * it through events so a child receiving drags can hand them to a scrolling parent. Drag deltas
 * are summed until one axis passes MinDragThreshold, which locks the drag to that axis. Later drag
 * and end events then fire on both the axis-specific and the XY events. The flags are cleared only
 * at the next OnBeginDrag, so PassingDrag stays true after release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PassDragUI : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    private bool _passingDragX;
    private bool _passingDragY;
    private Vector2 _dragDelta = Vector2.zero;
    private Mode _mode = Mode.Both;

    private static readonly float MinDragThreshold = 50.0f;

    public enum Mode
    {
        OnlyHorizontal,
        OnlyVertical,
        Both
    }

    public Mode PassMode { set { _mode = value; } }

    public bool PassingDrag
    {
        get
        {
            return _passingDragX || _passingDragY;
        }
    }

    public event Callback<PointerEventData> OnPassDragBeginX;
    public event Callback<PointerEventData> OnPassDragX;
    public event Callback<PointerEventData> OnPassDragEndX;

    public event Callback<PointerEventData> OnPassDragBeginY;
    public event Callback<PointerEventData> OnPassDragY;
    public event Callback<PointerEventData> OnPassDragEndY;

    public event Callback<PointerEventData> OnPassDragBeginXY;
    public event Callback<PointerEventData> OnPassDragXY;
    public event Callback<PointerEventData> OnPassDragEndXY;

    public void OnBeginDrag(PointerEventData eventData)
    {
        _passingDragX = false;
        _passingDragY = false;
        _dragDelta = Vector2.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_passingDragX)
        {
            OnPassDragX.SafeInvoke(eventData);
            OnPassDragXY.SafeInvoke(eventData);
        }
        else if (_passingDragY)
        {
            OnPassDragY.SafeInvoke(eventData);
            OnPassDragXY.SafeInvoke(eventData);
        }
        else
        {
            // Nothing is forwarded before the threshold. With x deltas of 20, 20 and 15, the sum
            // reaches 55 on the third event, which fires only the begin events. X is tested first,
            // so it wins when both axes cross on the same event.
            _dragDelta += eventData.delta;

            if (_mode != Mode.OnlyVertical && Mathf.Abs(_dragDelta.x) > MinDragThreshold)
            {
                _passingDragX = true;
                OnPassDragBeginX.SafeInvoke(eventData);
                OnPassDragBeginXY.SafeInvoke(eventData);
            }
            else if (_mode != Mode.OnlyHorizontal && Mathf.Abs(_dragDelta.y) > MinDragThreshold)
            {
                _passingDragY = true;
                OnPassDragBeginY.SafeInvoke(eventData);
                OnPassDragBeginXY.SafeInvoke(eventData);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_passingDragX)
        {
            OnPassDragEndX.SafeInvoke(eventData);
            OnPassDragEndXY.SafeInvoke(eventData);
        }
        else if (_passingDragY)
        {
            OnPassDragEndY.SafeInvoke(eventData);
            OnPassDragEndXY.SafeInvoke(eventData);
        }
    }
}
