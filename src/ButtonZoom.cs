using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Grows the object while it is pressed and shrinks it back on release.
/// </summary>
public class ButtonZoom : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private static readonly float PressScale = 1.1f;
    private static readonly float ZoomDuration = 0.1f;

    private Vector3 _scale;
    private Tween _zoomTween;
    private bool _enable = true;

    /// <summary>
    /// Turning it off (e.g. while the press became a page drag) also undoes a running zoom.
    /// </summary>
    public bool IsEnable
    {
        set
        {
            _enable = value;
            if (!value)
            {
                Zoom(_scale);
            }
        }
    }

    private void Awake()
    {
        _scale = transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_enable)
        {
            Zoom(_scale * PressScale);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Zoom(_scale);
    }

    private void Zoom(Vector3 scale)
    {
        _zoomTween.SafeKill();
        _zoomTween = transform.DOScale(scale, ZoomDuration);
    }

    private void OnDestroy()
    {
        _zoomTween.SafeKill();
    }
}
