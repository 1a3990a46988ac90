/*
 * Runs one tween forward to show and backward to hide, tracking whether the target is shown and
 * whether a transition is playing. Construct must run before Show or Hide.
 */
using DG.Tweening;

public class ShowHideTransition
{
    private Tween _tween;
    private bool _isShowing;
    private bool _isTransitioning;

    public Tween Tween { get { return _tween; } }

    public bool Showing { get { return _isShowing; } }

    public bool Transitioning { get { return _isTransitioning; } }

    public void Construct(Tween tween, bool isShowing = false)
    {
        _tween = tween;
        _isShowing = isShowing;
        _isTransitioning = false;
        // Auto-kill is off so the tween survives completion and can play in both directions
        // repeatedly. It starts paused at its beginning, or at its end when constructed as
        // showing.
        _tween.SetAutoKill(false);
        _tween.Pause();
        if (isShowing)
        {
            _tween.Goto(_tween.Duration(), false);
        }
        _tween.onComplete += () => { _isTransitioning = false; };
        _tween.onRewind += () => { _isTransitioning = false; };
    }

    public void Show()
    {
        // Show and Hide do nothing when already in the requested state, so repeated calls do not
        // restart the tween.
        if (!_isShowing)
        {
            _isShowing = true;
            _isTransitioning = true;
            _tween.PlayForward();
        }
    }

    public void Hide()
    {
        if (_isShowing)
        {
            _isShowing = false;
            _isTransitioning = true;
            _tween.PlayBackwards();
        }
    }

    public void Destroy()
    {
        if (_tween != null)
        {
            _tween.Kill();
            _tween = null;
        }
    }
}
