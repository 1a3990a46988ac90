/*
 * Base for mission panels that open and close by scaling along Y from 0 to 1 with one reusable
 * tween. Show and Hide queue optional callbacks that run once the tween reaches the matching end.
 * Interaction is switched off during every transition through the SetInteractable hook. It comes
 * back after a show only while TouchEnabled is true. Subclasses receive progress events through
 * OnMissionProgressChanged.
 */
using DG.Tweening;
using UnityEngine;

public class MissionPanelBehaviour : MonoBehaviour
{
    private static readonly float ShowHideDuration = 0.1f;

    protected Mission _mission;

    private Tweener _showHideTweener;

    protected bool _isShowing;
    protected bool _isTransitioning;
    protected bool _isTouchEnabled = true;

    protected System.Action _showCallback;
    protected System.Action _hideCallback;
    protected System.Action _defaultHideCallback;

    public System.Action DefaultHideCallback
    {
        get
        {
            return _defaultHideCallback;
        }
        set
        {
            _defaultHideCallback = value;
        }
    }

    /// <summary>
    /// Turning touch off disables interaction at once; turning it on waits for the next completed
    /// show.
    /// </summary>
    public bool TouchEnabled
    {
        get
        {
            return _isTouchEnabled;
        }
        set
        {
            _isTouchEnabled = value;
            if (!_isTouchEnabled)
            {
                SetInteractable(false);
            }
        }
    }

    private void Awake()
    {
        Messenger.AddListener<Mission>(EventID.MissionProgressChanged, OnMissionProgressChanged);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<Mission>(EventID.MissionProgressChanged, OnMissionProgressChanged);
        _showHideTweener.SafeKill();
    }

    public virtual void Construct(Mission mission)
    {
        _mission = mission;
    }

    public void QuickHide()
    {
        // Collapses the panel instantly without the tween and leaves the show flags as they were.
        transform.SetScaleY(0f);
        gameObject.SetShow(false);
    }

    protected virtual void SetInteractable(bool interactable)
    {
    }

    protected virtual void OnMissionProgressChanged(Mission mission)
    {
    }

    private void InitShowHideTweener()
    {
        if (_showHideTweener == null)
        {
            _showHideTweener = DOTween.To(s =>
            {
                Vector3 scale = transform.localScale;
                scale.y = s;
                transform.localScale = scale;
            }, 0f, 1f, ShowHideDuration).SetAutoKill(false).Pause();
            _showHideTweener.onComplete = OnDidShow;
            _showHideTweener.onRewind = OnDidHide;
        }
    }

    public void Show(System.Action callback = null)
    {
        // Callbacks from several callers pile up and all run together when the show finishes.
        if (callback != null)
        {
            if (_showCallback != null)
            {
                _showCallback += callback;
            }
            else
            {
                _showCallback = callback;
            }
        }

        // On a panel that is already shown, the queued callbacks run at once. If it is still
        // sliding in, they wait for OnDidShow.
        if (_isShowing)
        {
            if (!_isTransitioning)
            {
                OnDidShow();
            }
            return;
        }

        SetInteractable(false);

        _isShowing = true;
        _isTransitioning = true;

        gameObject.SetShow(true);

        InitShowHideTweener();
        _showHideTweener.PlayForward();
    }

    public void Hide(System.Action callback = null)
    {
        if (callback != null)
        {
            if (_hideCallback != null)
            {
                _hideCallback += callback;
            }
            else
            {
                _hideCallback = callback;
            }
        }

        // Hiding a panel that is already hidden and settled still runs OnDidHide, so its callback,
        // or the default one, fires.
        if (!_isShowing)
        {
            if (!_isTransitioning)
            {
                OnDidHide();
            }
            return;
        }

        SetInteractable(false);

        _isShowing = false;
        _isTransitioning = true;

        InitShowHideTweener();
        _showHideTweener.PlayBackwards();
    }

    /// <summary>
    /// A user-initiated close. It is a plain Hide with no callback, so the default hide callback
    /// decides what follows.
    /// </summary>
    public void Minimize()
    {
        if (_isTransitioning)
        {
            return;
        }

        if (!_isTouchEnabled)
        {
            return;
        }

        Hide();
    }

    private void OnDidShow()
    {
        _isTransitioning = false;

        if (_showCallback != null)
        {
            // The field is cleared before the call, so the callback can queue a new show or hide
            // without running twice.
            System.Action callback = _showCallback;
            _showCallback = null;
            callback();
        }

        if (_isTouchEnabled)
        {
            SetInteractable(true);
        }
    }

    private void OnDidHide()
    {
        _isTransitioning = false;
        gameObject.SetShow(false);

        // An explicit hide callback takes the place of the default one, which runs only when none
        // was queued.
        if (_hideCallback != null)
        {
            var callback = _hideCallback;
            _hideCallback = null;
            callback();
        }
        else if (_defaultHideCallback != null)
        {
            _defaultHideCallback();
        }
    }
}
