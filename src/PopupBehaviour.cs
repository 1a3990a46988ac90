using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the popups. Opening scales the panel in (unscaled time, so it works while paused) and
/// then calls OnPopupShow; Close plays that backwards, raises OnClosed and calls OnPopupClosed,
/// which destroys the popup. PopupCount is the number of popups alive. The back key closes the
/// popup on top.
/// </summary>
public class PopupBehaviour : MonoBehaviour, IKeyEventListener
{
    private static readonly float TransitionDuration = 0.25f;

    /// <summary>
    /// The dim layer behind the panel; a click on it goes to OnClickPopupBackground.
    /// </summary>
    [SerializeField]
    private Button _background;
    /// <summary>
    /// What scales in and out; the popup itself when not set.
    /// </summary>
    [SerializeField]
    private Transform _panel;

    protected Sequence _transitionSequence;

    public static int PopupCount { get; private set; }

    public event Callback OnClosed;

    protected virtual void Awake()
    {
        PopupCount++;
        KeyManager.AddListener(this);

        if (_background != null)
        {
            _background.onClick.AddListener(OnClickPopupBackground);
        }

        Transform panel = _panel != null ? _panel : transform;
        panel.localScale = Vector3.zero;

        // Kept after it completes, so closing can play it backwards.
        _transitionSequence = DOTween.Sequence();
        _transitionSequence.Append(panel.DOScale(1f, TransitionDuration).SetEase(Ease.OutBack));
        _transitionSequence.SetUpdate(true).SetAutoKill(false);
        _transitionSequence.OnComplete(OnPopupShow);
        _transitionSequence.OnRewind(OnTransitionRewound);
    }

    public virtual void Close()
    {
        _transitionSequence.PlayBackwards();
    }

    public void OnUpdateKey()
    {
        if (KeyManager.BackPressed)
        {
            Close();
        }
    }

    /// <summary>
    /// Called once the popup is fully open.
    /// </summary>
    protected virtual void OnPopupShow()
    {
    }

    /// <summary>
    /// Called once the popup has closed; the popup is destroyed here.
    /// </summary>
    protected virtual void OnPopupClosed()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// A click on the background does nothing unless a popup says otherwise.
    /// </summary>
    protected virtual void OnClickPopupBackground()
    {
    }

    protected virtual void OnDestroy()
    {
        PopupCount--;
        KeyManager.RemoveListener(this);
        _transitionSequence.SafeKill();
    }

    private void OnTransitionRewound()
    {
        if (OnClosed != null)
        {
            OnClosed();
        }
        OnPopupClosed();
    }
}
