/*
 * Draws a bar whose width stands for a count out of a total, with a label of "count/total" or
 * "Completed". Construct must run first: it measures the bar and sprite once, then sets the total
 * and the starting count. Count jumps straight to a value. NextCount only sets a target, and the
 * owner's per-frame calls to OnUpdate then ease the drawn value toward it. When an eased target
 * reaches the total, OnUpdate stops the change sound, plays the finish sound, spawns an effect at
 * _end and invokes OnComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image _bar;
    [SerializeField]
    private Text _progress;
    [SerializeField]
    private Transform _end;

    private RectTransform _barRectTransform;
    /// <summary>
    /// Multiplies Time.deltaTime for the easing in OnUpdate; at 60 frames per second the lerp
    /// factor is about 0.17, so each frame closes roughly a sixth of the remaining gap.
    /// </summary>
    private static readonly float TimeSmooth = 10f;
    private float _barWidth;
    private float _imageWidth;
    /// <summary>
    /// Below this width the bar switches from a narrower sliced image to a horizontally filled one.
    /// </summary>
    private float _minWidth;
    private int _total;
    private int _count;
    /// <summary>
    /// The value currently drawn, which trails _count while an animation runs.
    /// </summary>
    private float _uiCount;
    private bool _isFilled;
    private bool _showCompleted = true;
    /// <summary>
    /// Starts true, so OnUpdate does nothing until NextCount sets a new target.
    /// </summary>
    private bool _isFinished = true;
    private Action _onComplete;
    private SoundID _changeSoundId = SoundID.None;
    private SoundID _finishSoundId = SoundID.None;

    public Action OnComplete { get { return _onComplete; } set { _onComplete = value; } }

    public int Count
    {
        get { return _count; }
        set
        {
            // Sets the drawn value and the target together and marks the bar finished. The change
            // shows at once, and no finish sound, effect or callback fires.
            _uiCount = _count = Mathf.Clamp(value, 0, _total);
            UpdateProgress();
            _isFinished = true;
        }
    }

    public int NextCount
    {
        set
        {
            // Only the target changes here; the bar is redrawn as OnUpdate moves _uiCount toward
            // it.
            _count = Mathf.Clamp(value, 0, _total);
            _isFinished = false;
            if (_changeSoundId != SoundID.None)
            {
                SoundManager.PlaySound(_changeSoundId, SoundType.Only);
            }
        }
    }

    public bool IsFinished { get { return _isFinished; } }

    public SoundID ChangeSoundId { set { _changeSoundId = value; } }

    public SoundID FinishSoundId { set { _finishSoundId = value; } }

    private void SetFilled(bool isFilled)
    {
        // The image type changes only when the mode flips. Because _isFilled starts false, the
        // first unfilled draw keeps the image's configured type.
        if (_isFilled != isFilled)
        {
            _isFilled = isFilled;
            if (isFilled)
            {
                _bar.type = Image.Type.Filled;
                _bar.fillMethod = Image.FillMethod.Horizontal;
            }
            else
            {
                _bar.type = Image.Type.Sliced;
            }
        }
    }

    public void Construct(int total, int count = 0, bool showCompleted = true)
    {
        _total = total;
        _uiCount = _count = Mathf.Clamp(count, 0, _total);
        _showCompleted = showCompleted;

        // Measurements are taken only on the first Construct; later calls just reset the total,
        // the count and the label mode.
        if (_barRectTransform == null)
        {
            _barRectTransform = _bar.GetComponent<RectTransform>();
            _barWidth = _barRectTransform.GetUIWidth(false);

            Sprite sprite = _bar.sprite;
            _imageWidth = sprite.bounds.size.x * 100f;

            float border_left = sprite.border.x;
            float border_right = sprite.border.z;
            // Example: borders of 20 on the left and 30 on the right with an image width of 200
            // give Min(50, 200 - 19.8) = 50.
            _minWidth = Mathf.Min(border_left + border_right, _imageWidth - border_right * 0.66f);
        }

        UpdateProgress();
        _isFinished = true;
    }

    private void UpdateProgress()
    {
        float shownCount = Mathf.Clamp(_uiCount, 0, _total);
        float targetWidth = _barWidth * shownCount / _total;
        Vector2 sizeDelta = _barRectTransform.sizeDelta;

        // Example: bar width 400, total 10 and a drawn value of 2.6 give 104, which is above a
        // minimum of 50, so the sliced bar becomes 104 wide. At 1.0 the width is 40, so the image
        // keeps its width of 200 and fills 0.2 of it.
        if (targetWidth > _minWidth)
        {
            SetFilled(false);
            sizeDelta.x = targetWidth;
        }
        else
        {
            SetFilled(true);
            sizeDelta.x = _imageWidth;
            _bar.fillAmount = targetWidth / _imageWidth;
        }

        _barRectTransform.sizeDelta = sizeDelta;
        // The label rounds the eased value, so 2.6 shows as 3. "Completed" appears only when
        // _showCompleted is set and the count has reached the total.
        int count = Mathf.RoundToInt(shownCount);
        _progress.text = _showCompleted && count >= _total ?
            "Completed" :
            string.Format("{0}/{1}", count, _total);
    }

    public void ForceComplete()
    {
        NextCount = _total;
    }

    public void OnUpdate()
    {
        if (!_isFinished)
        {
            // Within 0.01 of the target the value snaps, is drawn exactly and the animation ends.
            // The completion steps run only when the target is the total.
            if (Mathf.Abs(_count - _uiCount) >= 0.01f)
            {
                _uiCount = Mathf.Lerp(_uiCount, _count, Time.deltaTime * TimeSmooth);
                UpdateProgress();
            }
            else
            {
                _uiCount = _count;
                UpdateProgress();
                _isFinished = true;
                if (_count >= _total)
                {
                    if (_changeSoundId != SoundID.None)
                    {
                        SoundManager.StopSound(_changeSoundId);
                    }

                    if (_finishSoundId != SoundID.None)
                    {
                        SoundManager.PlaySound(_finishSoundId);
                    }

                    if (_end != null)
                    {
                        GameObject obj = SingletonScriptableObject<EffectFactory>.Instance.FinishProgress;
                        if (obj != null)
                        {
                            GameObject go = obj.CreateUI(GetComponentInParent<Canvas>());
                            go.transform.position = _end.position;
                        }
                    }

                    if (_onComplete != null)
                    {
                        _onComplete();
                    }
                }
            }
        }
    }
}
