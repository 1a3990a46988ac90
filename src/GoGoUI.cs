/*
 * Shows a directional arrow cue for a fixed three seconds. Awake builds one paused, reusable
 * sequence in which the arrow pulses in scale while a delayed call fades both images out, and the
 * sequence's completion deactivates the object. Play mirrors the UI toward the given direction,
 * restores full alpha and restarts that sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GoGoUI : MonoBehaviour
{
  private static readonly float TotalDuration = 3F;
  private static readonly float FadeDuration = 1F;
  private static readonly int LoopCount = 10;

  private static readonly Vector3 MaxScale = new Vector3(0.65F, 0.65F, 1F);

  [SerializeField] private Image _imgGoGo;
  [SerializeField] private Image _imgArrow;

  private Tween _tween;
  private Tween _fade;

  private void Awake()
  {
    // Each scale leg lasts 3 / 10 = 0.3 s, and ten yoyo loops give 3 s, so the arrow and the
    // sequence end together. The fade starts at 3 - 1 = 2 s and finishes at 3 s.
    var arrowDelay = TotalDuration / LoopCount;
    var sequence = DOTween.Sequence();
    var arrow = _imgArrow.transform.DOScale(MaxScale, arrowDelay).SetLoops(LoopCount, LoopType.Yoyo);
    var finishingCall = gameObject.DelayCall(TotalDuration - FadeDuration, () =>
    {
      var color = _imgArrow.color;
      _fade = DOTween.To(a =>
      {
        // The colour is captured once from the arrow, so both images take the arrow's RGB with the
        // tweened alpha.
        color.a = a;
        _imgArrow.color = color;
        _imgGoGo.color = color;
      }, color.a, 0, FadeDuration);
    }, false);
    sequence.OnComplete(() => { gameObject.SetActive(false); });
    sequence.Join(arrow);
    sequence.Join(finishingCall);
    sequence.SetAutoKill(false);
    sequence.Pause();
    _tween = sequence;

    gameObject.SetActive(false);
  }

  public void Play(HDirection direction)
  {
    if (direction == HDirection.None)
      return;

    gameObject.SetActive(true);
    transform.SetScaleXY(direction.ToValue(), 1F);
    _imgGoGo.transform.SetScaleX(direction.ToValue());
    // Alpha must be reset here because the previous run left both images faded to zero, and a fade
    // still running from it must stop.
    _fade.Kill();
    _imgArrow.SetAlpha(1F);
    _imgGoGo.SetAlpha(1F);

    SoundManager.PlaySound(SoundID.GoGo);

    _tween.Restart();
    _tween.Play();
  }

  private void OnDestroy()
  {
    _tween.Kill();
    _fade.Kill();
    gameObject.KillTweens();
  }
}
