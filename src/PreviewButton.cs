/*
 * Pulses a UI image once: it grows to 1.2 times its starting scale while fading to full opacity,
 * then plays back. The sequence is built once, kept alive and restarted on each Play or enable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PreviewButton : MonoBehaviour
{
    Sequence _sequence;
    Image _image;

    static readonly float StartAlpha = 0.7f;
    static readonly float MaxScaleFactor = 1.2f;
    static readonly float Duration = 0.2f;

    void Awake() {
        InitTween();
    }

    void InitTween() {
        _image = GetComponent<Image>();
        _image.SetAlpha(StartAlpha);
        _sequence = DOTween.Sequence();
        // The target comes from the scale at build time. For example, an x scale of 1 gives 1.2
        // over 0.1 s, and the yoyo pair makes 0.2 s in total.
        _sequence.Append(transform.DOScale(transform.localScale.x * MaxScaleFactor, Duration * 0.5f).SetEase(Ease.Linear));
        _sequence.Join(_image.DOFade(1f, Duration * 0.1f).SetEase(Ease.Linear));
        _sequence.SetEase(Ease.Linear)
            .SetLoops(2, LoopType.Yoyo)
            .SetAutoKill(false)
            .Pause();
    }


    public Image Image => _image;

    public void Play() {
        if (_sequence == null) {
            InitTween();
        }
        _sequence.Restart();
        _sequence.Play();
    }


    void OnEnable() {
        if (_sequence == null) {
            InitTween();
        }
        _sequence.Restart();
    }

    void OnDestroy() {
        _sequence.SafeKill();
    }
}
