using DG.Tweening;
using UnityEngine;

/// <summary>
/// Ticks a clock hand in an endless loop: it waits Delay, raises OnTick, then turns the hand 90
/// degrees clockwise with a bouncing ease over Duration.
/// </summary>
public class UIClock : MonoBehaviour
{
    private static readonly float Delay = 0.5f; //0.5s
    private static readonly float Duration = 0.5f; //500ms
    [SerializeField]
    private Transform _hand;

    private Tween _handTween;
    private bool _handRotateEnabled = true;
    private float _angle;

    public bool HandRotateEnabled { set { _handRotateEnabled = value; } }

    public event Callback OnTick;

    private void Start()
    {
        Tweener tweenDelay = DOTween.To(t => { }, 0f, Delay, Delay);
        Tweener tweenRotate = DOTween.To(a =>
        {
            // The rotation is applied as _angle plus the tween value. With rotation disabled,
            // ticks still fire and _angle still advances, so the hand jumps to the current angle
            // when rotation resumes.
            if (_handRotateEnabled)
                _hand.localRotation = Quaternion.Euler(0f, 0f, -(_angle + a));
        }, 0, 90, Duration)
            .SetEase(Ease.OutBounce)
            .OnComplete(() =>
            {
                _angle += 90;
            });

        Sequence sequence = DOTween.Sequence();
        sequence.Append(tweenDelay);
        sequence.AppendCallback(() =>
        {
            OnTick.SafeInvoke();
        });
        sequence.Append(tweenRotate);
        // A loop count of -1 repeats the sequence until it is killed.
        sequence.SetLoops(-1);

        _handTween = sequence;
    }

    private void OnEnable()
    {
        _handTween.Play();
    }

    private void OnDisable()
    {
        // Restart sends the tween back to the start and the pause after it holds it there, so
        // re-enabling begins with the delay again.
        _handTween.Restart(true);
        _handTween.Pause();
    }

    private void OnDestroy()
    {
        _handTween.SafeKill();
    }
}
