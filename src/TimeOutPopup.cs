/*
 * A popup that closes itself after a set time, reporting progress and then finishing through
 * callbacks. Init must run before the popup shows.
 */
using UnityEngine;
using DG.Tweening;

public class TimeOutPopup : PopupBehaviour
{
    float _timeOut;
    TweenCallback _finishCallback;
    TweenCallback _updateCallback;
    Tween _timeOutTween;

    public void Init(float timeOut, TweenCallback updateCallback, TweenCallback finishCallback)
    {
        _timeOut = timeOut;
        _updateCallback = updateCallback;
        _finishCallback = finishCallback;
    }

    protected override void OnPopupShow()
    {
        base.OnPopupShow();
        _timeOutTween = gameObject.DelayCall(_timeOut, FinishTimeoutPopup).SetUpdate(true);
        if (_updateCallback != null) {
            _timeOutTween.OnUpdate(_updateCallback);
        }
    }

    public void FinishTimeoutPopup()
    {
        if (_timeOutTween != null) {
            // Killing the tween without completing it keeps the delayed call from running this
            // method a second time. The finish callback is called directly, so it must be
            // non-null.
            _timeOutTween.Kill(false);
        }
        Close();
        _finishCallback();
    }
}
