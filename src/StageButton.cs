/*
 * Drives one stage button on the stage-selection map. Its sprite, number, stars and checkpoint
 * marker follow the stage's StageData. A click opens the stage menu, or first plays a rewarded
 * video when the stage can be unlocked that way. Construct loads the data and InitUI builds or
 * reuses child objects, so both can run again to refresh. A PassDragUI added in Start forwards
 * clearly horizontal swipes to StageSelection's HorizontalScrollSnap, so pages still scroll when
 * the finger starts on a button, and PlayUnlock animates a locked button into its unlocked look.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageButton : MonoBehaviour
{
    [Header("UI Reference")]
    [SerializeField] private Button _button;
    [SerializeField] private Image _imgButton;
    [SerializeField] private ButtonZoom _buttonZoom;

    private StageData _stageData;
    private int _stage;
    private int _zone;
    private bool _unlockAds;
    private bool _isCheckpoint;
    private GameObject _checkpointIcon;
    private GameObject _stageText;
    private GameObject _stars;
    private PassDragUI _passDragUI;

    void Start()
    {
        _passDragUI = gameObject.AddComponent<PassDragUI>();
        _passDragUI.PassMode = PassDragUI.Mode.OnlyHorizontal;
        _passDragUI.OnPassDragBeginX += OnPassDragBeginX;
        _passDragUI.OnPassDragX += OnPassDragX;
        _passDragUI.OnPassDragEndX += OnPassDragEndX;

        _button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Reads the stage data, whether the stage has a checkpoint, and whether it qualifies for an ad
    /// unlock. For example, stage 4 qualifies when it is locked and stage 3 is unlocked; stage 1
    /// never qualifies.
    /// </summary>
    public void Construct(int zone, int stage)
    {
        _stage = stage;
        _zone = zone;
        _stageData = StageDataManager.GetStageData(zone, stage);
        _isCheckpoint = StageDataManager.GetCurrentCheckpoint(zone, stage) != null;
        // The locked stage right after an unlocked one can be opened by watching an ad.
        _unlockAds = !_stageData.IsUnlocked && stage > 1 && StageDataManager.GetStageData(zone, stage - 1).IsUnlocked;

        InitUI();
    }

    private void InitUI()
    {
        GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        // An ad-unlockable stage stays clickable while it still looks locked.
        _button.interactable = _stageData.IsUnlocked || _unlockAds;

        // The last stage of a zone shows the zone's boss icon instead of a number, greyed with the
        // disabled material until unlocked.
        if (StageDataManager.IsLastStageOfZone(_zone, _stage))
        {
            _imgButton.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconBoss(_zone);
            _imgButton.material = _stageData.IsUnlocked ? null : SingletonScriptableObject<MaterialFactory>.Instance.UIDisabled;

            if (_stageText != null)
            {
                _stageText.SetActive(false);
            }
        }
        else
        {
            if (_stageText == null)
            {
                _stageText = SingletonScriptableObject<PrefabFactory>.Instance.StageButtonText.Create(this.transform);
            }

            _stageText.GetComponent<Text>().text = _stage.ToString();

            if (_stageData.IsUnlocked)
            {
                _imgButton.sprite = SingletonScriptableObject<SpriteFactory>.Instance.StageButtonNormal;
                _stageText.GetComponent<Outline>().effectColor = SingletonScriptableObject<SpriteFactory>.Instance.StageNormalColor;
            }
            else
            {
                _imgButton.sprite = SingletonScriptableObject<SpriteFactory>.Instance.StageButtonLocked;
                _stageText.GetComponent<Outline>().effectColor = SingletonScriptableObject<SpriteFactory>.Instance.StageLockedColor;
            }
        }

        if (_stageData.IsUnlocked)
        {
            if (_stars == null)
            {
                _stars = SingletonScriptableObject<PrefabFactory>.Instance.StageButtonStars.Create(this.transform);
                _stars.transform.localPosition = SingletonScriptableObject<PrefabFactory>.Instance.StageButtonStars.transform.localPosition;
            }

            // The stars object has three children toggled by StarCount: with 2, the first two show
            // and the third is hidden.
            for (int i = 0; i < 3; i++)
            {
                _stars.transform.GetChild(i).gameObject.SetActive(i < _stageData.StarCount);
            }
        }
        else if (_stars != null)
        {
            // Hidden rather than destroyed. The unlocked branch above toggles only the children,
            // and PlayUnlock reactivates this root.
            _stars.SetActive(false);
        }

        if (_isCheckpoint)
        {
            if (_checkpointIcon == null)
            {
                _checkpointIcon = SingletonScriptableObject<PrefabFactory>.Instance.StageButtonCheckpoint.Create(this.transform);
                _checkpointIcon.transform.localPosition = SingletonScriptableObject<PrefabFactory>.Instance.StageButtonCheckpoint.transform.localPosition;
            }

            _checkpointIcon.SetActive(true);
        }
        else if (_checkpointIcon != null)
        {
            _checkpointIcon.SetActive(false);
        }

        // This final pivot is the point PlayUnlock scales around and copies to its effect image.
        GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.2f);
    }

    /// <summary>
    /// Forces the locked look at the start of the unlock animation, before InitUI restores the real
    /// state.
    /// </summary>
    public void SetLockUI()
    {
        _imgButton.sprite = SingletonScriptableObject<SpriteFactory>.Instance.StageButtonLocked;
        _stars.SetActive(false);
        _button.interactable = false;

        if (StageDataManager.IsLastStageOfZone(_zone, _stage))
        {
            _imgButton.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconBoss(_zone);
            _imgButton.material = SingletonScriptableObject<MaterialFactory>.Instance.UILocked;
        }
        else
        {
            _stageText.GetComponent<Outline>().effectColor = SingletonScriptableObject<SpriteFactory>.Instance.StageLockedColor;
        }
    }

    private void OnClick()
    {
        // PassDragUI keeps PassingDrag set after a forwarded swipe, so the click that ends a swipe
        // is ignored.
        if (_passDragUI.PassingDrag)
        {
            return;
        }

        if (_unlockAds)
        {
            // On reward the stage is unlocked and this button rebuilt. The next stage's button is
            // re-initialised because its own ad-unlock check depends on this stage being unlocked.
            // A boss stage has no next stage in its zone.
            AdsManager.ShowRewardedVideo(() =>
            {
                _unlockAds = false;
                StageDataManager.UnlockStage(_zone, _stage);
                GamePrefs.SetNewUnlockStage(-1, -1);
                InitUI();

                if (!StageDataManager.IsLastStageOfZone(_zone, _stage))
                {
                    StageSelection.Instance.ZoneButtons.ReInitStageButton(_zone, _stage + 1);
                }

                StageSelection.Instance.OpenStageMenu(_zone, _stage);
            }, true);
        }
        else
        {
            StageSelection.Instance.OpenStageMenu(_zone, _stage);
        }
    }

    /// <summary>
    /// Forwarding starts only after PassDragUI's threshold, so the scroller's flick timer and
    /// distance reset at that point. The button's zoom stays off until the swipe ends.
    /// </summary>
    void OnPassDragBeginX(PointerEventData eventData)
    {
        _buttonZoom.IsEnable = false;
        StageSelection.Instance.HorizontalScrollSnap.OnBeginDrag(eventData);
    }

    void OnPassDragX(PointerEventData eventData)
    {
        StageSelection.Instance.HorizontalScrollSnap.OnDrag(eventData);
    }

    void OnPassDragEndX(PointerEventData eventData)
    {
        _buttonZoom.IsEnable = true;
        StageSelection.Instance.HorizontalScrollSnap.OnEndDrag(eventData);
    }

    /// <summary>
    /// After SetLockUI the sequence waits DelayBeforePlayUnlockStage, then sets the image, text and
    /// stars to alpha 0. In parallel, the button scales to 1.3 and back over 0.6 s, the effect
    /// fades in and out, and the graphics fade in over 0.3 s. At 0.15 s InitUI switches to the
    /// unlocked look, so the total is the delay plus 0.6 s.
    /// </summary>
    public void PlayUnlock(Callback onComplete)
    {
        SetLockUI();
        float animTime = 0.3f;
        Sequence sequence = DOTween.Sequence();
        Image unlockImage = SingletonScriptableObject<EffectFactory>.Instance.FXUnlockButton.Create(this.transform).GetComponent<Image>();
        unlockImage.rectTransform.pivot = GetComponent<RectTransform>().pivot;
        unlockImage.transform.localPosition = new Vector3(0.0f, -10.0f, 0.0f);

        //播放按鈕放大和黃光後按鈕恢復原狀
        sequence.Append(DOVirtual.DelayedCall(SingletonScriptableObject<UITransitionConfig>.Instance.DelayBeforePlayUnlockStage, () =>
        {
            if (_stageText != null)
            {
                _stageText.SetAlpha(0.0f);
            }

            _imgButton.SetAlpha(0.0f);
            _stars.SetActive(true);
            _stars.GetComponent<Image>().SetAlpha(0.0f);
        }));
        sequence.Append(transform.DOScale(1.3f, animTime).SetLoops(2, LoopType.Yoyo));
        sequence.Join(unlockImage.DOFade(1.0f, animTime).SetLoops(2, LoopType.Yoyo));

        //按鈕漸現
        sequence.Join(_imgButton.DOFade(1.0f, animTime));
        sequence.Join(_stars.GetComponent<Image>().DOFade(1.0f, animTime));

        if (_stageText != null)
        {
            sequence.Join(_stageText.GetComponent<Text>().DOFade(1.0f, animTime));
        }

        sequence.Join(DOVirtual.DelayedCall(animTime / 2.0f, () =>
        {
            InitUI();
        }));

        sequence.OnComplete(() =>
        {
            // The effect's whole GameObject is destroyed, so none stay under the button.
            Destroy(unlockImage.gameObject);
            onComplete.SafeInvoke();
        });

        sequence.Play();
    }
}
