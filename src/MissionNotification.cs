/*
 * Drives a small banner that slides in from above when the current mission's progress changes,
 * animates its progress bar, then slides back out. One reusable tween moves the anchored Y between
 * DeltaY and zero. Playing it forward ends in OnDidShow, and playing it backwards ends in
 * OnDidHide; _isShowing and _isTransitioning track where it is. Update runs the display timers
 * once the slide-in is done, and a tap dismisses the banner.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MissionNotification : MonoBehaviour, IPointerDownHandler
{
    /// <summary>
    /// The hidden Y offset of the banner; zero is the shown position.
    /// </summary>
    private static readonly float DeltaY = 120f;
    private static readonly float TransitionDuration = 0.1f;
    private static readonly float ShowDuration = 5f;
    private static readonly float ProgressDelay = 0.2f;
    private static readonly float ProgressFinishDuration = 1f;

    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Image _iconFrame;
    [SerializeField]
    private ProgressBar _progressBar;

    private Mission _mission;
    private RectTransform _rectTransform;

    private Tweener _showHideTweener;

    private bool _isShowing;
    private bool _isTransitioning;

    /// <summary>
    /// Seconds left before the banner may hide. It counts down only while the banner is shown and
    /// not sliding.
    /// </summary>
    private float _remainingShowTime;
    /// <summary>
    /// The wait after the slide-in before the progress bar starts animating.
    /// </summary>
    private float _remainingProgressDelayTime;

    private static MissionNotification _instance;
    
    public bool Showing
    {
        get
        {
            return _isShowing;
        }
    }

    public static MissionNotification Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;

        _rectTransform = GetComponent<RectTransform>();
        _rectTransform.SetAnchoredPositionY(DeltaY);
        _progressBar.ChangeSoundId = SoundID.MissionChange;
        _progressBar.FinishSoundId = SoundID.MissionFinish;

        gameObject.SetShow(false);

        Messenger.AddListener<Mission>(EventID.MissionProgressChanged, OnMissionProgressChanged);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<Mission>(EventID.MissionProgressChanged, OnMissionProgressChanged);
        _showHideTweener.SafeKill();
        _instance = null;
    }

    public static void Init()
    {
        Mission mission = MissionManager.CurrentMission;
        if (mission != null)
        {
            // Relies on the created object's Awake to set _instance before Construct runs.
            if (_instance == null)
            {
                SingletonScriptableObject<PrefabFactory>.Instance.MissionNotification.Create(GameManager.MainCanvas);
            }
            _instance.Construct(mission);
        }
    }

    private void Construct(Mission mission)
    {
        _mission = mission;
        if (mission != null)
        {
            MissionSpriteFactory spriteFactory = SingletonScriptableObject<MissionSpriteFactory>.Instance;
            _icon.sprite = spriteFactory.GetIcon(mission.Action, mission.TargetId);
            _iconFrame.sprite = spriteFactory.GetFrame(mission.Level);
            _progressBar.Construct(mission.Total, mission.Count);
        }
    }

    private void OnMissionProgressChanged(Mission mission)
    {
        // A different mission object rebuilds the icon, frame and bar before the new count is
        // pushed as the bar's target.
        if (_mission != mission)
        {
            Construct(mission);
        }
        _progressBar.NextCount = _mission.Count;

        if (_isShowing)
        {
            // While the banner is sliding in, the timer is left alone, because OnDidShow resets it
            // when the slide ends.
            if (!_isTransitioning)
            {
                _remainingShowTime = ShowDuration;
            }
        }
        else
        {
            Show();
        }
    }

    private void InitShowHideTweener()
    {
        if (_showHideTweener == null)
        {
            Vector2 position = _rectTransform.anchoredPosition;
            // SetUpdate(true) makes the slide ignore Time.timeScale, so it also runs while the
            // game is paused. SetAutoKill(false) keeps the tween alive for reuse.
            _showHideTweener = DOTween.To(y =>
            {
                position.y = y;
                _rectTransform.anchoredPosition = position;
            }, DeltaY, 0f, TransitionDuration).SetAutoKill(false).Pause().SetUpdate(true);
            _showHideTweener.onComplete = OnDidShow;
            _showHideTweener.onRewind = OnDidHide;
        }
    }

    public void Show()
    {
        MissionPanel panel = MissionPanel.Instance;
        // No banner appears while the mission panel is on screen.
        if (panel != null && panel.Showing)
        {
            return;
        }

        if (_isShowing)
        {
            return;
        }
        else
        {
            _isShowing = true;
        }

        // During a slide-out the object is still active, so only the tween's direction is
        // reversed.
        if (!_isTransitioning)
        {
            _isTransitioning = true;
            gameObject.SetShow(true);
        }
        InitShowHideTweener();
        _showHideTweener.PlayForward();
    }

    public void Hide()
    {
        if (!_isShowing)
        {
            return;
        }
        else
        {
            _isShowing = false;
        }

        _isTransitioning = true;

        InitShowHideTweener();
        _showHideTweener.PlayBackwards();
    }

    private void OnDidShow()
    {
        _isTransitioning = false;
        _remainingShowTime = ShowDuration;
        _remainingProgressDelayTime = ProgressDelay;
    }

    private void OnDidHide()
    {
        _isTransitioning = false;
        gameObject.SetShow(false);
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData data)
    {
        if (_isShowing && !_isTransitioning)
        {
            // Inside an active main game, a tap dismisses the banner only when the game is not
            // paused.
            if (MainGame.Active)
            {
                if (!MainGame.Paused)
                {
                    Hide();
                }
            }
            else
            {
                Hide();
            }
        }
    }

    private void Update()
    {
        if (!_isShowing || _isTransitioning)
        {
            return;
        }

        bool progressUpdate = false;
        bool progressFinish = false;

        // Progress starts animating on the frame the delay runs out, about ProgressDelay seconds
        // after the slide-in.
        if (_remainingProgressDelayTime > 0f)
        {
            _remainingProgressDelayTime -= Time.deltaTime;
            if (_remainingProgressDelayTime <= 0f)
            {
                progressUpdate = true;
            }
        }
        else
        {
            progressUpdate = true;
        }

        if (progressUpdate)
        {
            _progressBar.OnUpdate();
            if (_progressBar.IsFinished)
            {
                progressFinish = true;
                // Once the bar finishes, at most ProgressFinishDuration is left. For example, with
                // 3.2 s remaining, the banner hides about 1 s later.
                _remainingShowTime = Mathf.Min(_remainingShowTime, ProgressFinishDuration);
            }
        }

        // The banner hides only on a frame where the bar is finished, so it stays up past
        // ShowDuration while the bar is still filling.
        if (_remainingShowTime > 0f)
        {
            _remainingShowTime -= Time.deltaTime;
            if (_remainingShowTime <= 0f && progressFinish)
            {
                Hide();
            }
        }
        else if (progressFinish)
        {
            Hide();
        }
    }
}
