/*
 * Builds and runs one zone page of the stage selection screen, finding its zone index from its
 * sibling order. Locked zones get the locked tint and a lock and buy button; a page past the last
 * zone shows a coming-soon marker once the previous zone's last stage is open. Buying runs the
 * unlock: stage data is updated, the selection screen replays the unlock, and this page plays an
 * effect, then a scale pop and white flash before its real colors return. While pages scroll, each
 * layer gets a parallax offset.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StageSelectionZone : MonoBehaviour
{
    /// <summary>
    /// Wraps one parallax layer: its transform, how far it slides per page, and every Image found
    /// under it.
    /// </summary>
    [System.Serializable]
    public class ZoneLayer
    {
        [SerializeField] private Transform _transform;
        [SerializeField] private float _moveFactor;
        private List<Image> _images;
        private static int ProID_FlashAmount = Shader.PropertyToID("_FlashAmount");

        public Transform Transform
        {
            get => _transform;
            set => _transform = value;
        }

        public float MoveFactor => _moveFactor;

        public List<Image> Images
        {
            get
            {
                if (_images == null)
                {
                    // The image list is built lazily, once, on first use.
                    InitImages();
                }

                return _images;
            }
        }

        public void SetColor(Color color)
        {
            if (_images == null)
            {
                InitImages();
            }

            for (int i = 0; i < _images.Count; i++)
            {
                _images[i].color = color;
            }
        }

        private void InitImages()
        {
            _images = new List<Image>();
            CollectImages(_transform);
        }

        /// <summary>
        /// Walks the whole subtree depth-first, adding each Image found on the target or any
        /// descendant.
        /// </summary>
        public void CollectImages(Transform target)
        {
            UnityEngine.UI.Image image = target.GetComponent<UnityEngine.UI.Image>();
            if (image != null)
            {
                _images.Add(image);
            }

            for (int i = 0; i < target.childCount; i++)
            {
                CollectImages(target.GetChild(i));
            }
        }

        /// <summary>
        /// StartPlayFlash and SetFlashAmount expect _images to be filled already; SetColor or
        /// Images fills it.
        /// </summary>
        public void StartPlayFlash()
        {
            for (int i = 0; i < _images.Count; i++)
            {
                // Swaps in the flash material so SetFlashAmount has a _FlashAmount property to
                // drive.
                _images[i].material = MaterialFactory.Instance.Flash;
            }
        }

        public void EndPlayFlash()
        {
            for (int i = 0; i < _images.Count; i++)
            {
                _images[i].material = MaterialFactory.Instance.SpriteDefault;
            }
        }

        public void SetFlashAmount(float amount)
        {
            for (int i = 0; i < _images.Count; i++)
            {
                _images[i].material.SetFloat(ProID_FlashAmount, amount);
            }
        }
    }

    [SerializeField] private ZoneLayer[] _zoneLayers;

    private GameObject _lockObject;
    private GameObject _unlockObject;

    private static readonly float ZoneFlashDuration = 0.3f;
    private int _zoneIndex = -1;
    private Sequence _unlockSequence;

    private ZoneData _zoneData => ZoneConfig.Instance.GetZoneData(_zoneIndex);

    private void Start()
    {
        // Page order matches zone order, so this object's position among its siblings is its zone
        // index.
        _zoneIndex = transform.GetSiblingIndex();
        if (!StageDataManager.IsZoneUnlocked(_zoneIndex))
        {
            SetZoneColor(_zoneData.LockedColor);
            // Zones up to ZoneCount can be bought; a higher index is the page after the last zone.
            if (_zoneIndex <= Configs.ZoneCount)
            {
                CreateLockObj();
                CreateUnlockObj();
            }
            else
            {
                // That page shows coming soon, untinted, only once the last stage of the zone
                // before it is unlocked.
                if (StageDataManager.GetStageData(_zoneIndex - 1, Configs.MaxStage).IsUnlocked)
                {
                    SetZoneColor(Color.white);
                    PrefabFactory.Instance.ComingSoon.Create(transform);
                }
            }
        }

        StageSelection.Instance.HorizontalScrollSnap.OnScrollCallback += OnScroll;
    }

    private void CreateLockObj()
    {
        if (_lockObject != null)
        {
            return;
        }

        // Both buttons copy their prefab's local position, as the factory creates them under this
        // zone.
        _lockObject = PrefabFactory.Instance.LockZoneButton.Create(transform);
        _lockObject.transform.localPosition = PrefabFactory.Instance.LockZoneButton.transform.localPosition;
    }

    private void CreateUnlockObj()
    {
        _unlockObject = PrefabFactory.Instance.UnlockZoneButton.Create(transform);
        _unlockObject.transform.localPosition = PrefabFactory.Instance.UnlockZoneButton.transform.localPosition;
        // Charges one coin unit for each stage before this zone that is still locked. With
        // MaxStage 20, zone 3 and 25 stages unlocked gives 20 x 2 - 25 = 15.
        int coinToPay = Configs.MaxStage * (_zoneIndex - 1) - StageDataManager.TotalStageUnlocked();
        // The price is the zone's own value plus, for each still-locked stage counted above, the
        // previous stage's coin value.
        BuyData buyData = new BuyData(ZoneConfig.Instance.GetZoneData(_zoneIndex).ZoneValue);
        buyData.AddCoinValue(coinToPay * ZoneConfig.Instance.GetZoneData(_zoneIndex).PreviousStageValue.CoinValue());
        _unlockObject.GetComponent<ShopBuyButton>().Init(buyData, OnBuyUnlockZone);
    }

    private void OnScroll(float pageLerp)
    {
        // Only the current page and pages within one page of it are moved, since others are off
        // screen.
        if (Mathf.Abs(pageLerp - _zoneIndex) > 1)
        {
            return;
        }

        for (int i = 0; i < _zoneLayers.Length; i++)
        {
            // Slides each layer against the scroll by its own factor; with factor 100 and zone 2,
            // pageLerp 2.5 puts the layer at x = -50.
            _zoneLayers[i].Transform.localPosition =
                new Vector3((pageLerp - _zoneIndex) * -_zoneLayers[i].MoveFactor, _zoneLayers[i].Transform.localPosition.y);
        }
    }

    private void SetZoneColor(Color color)
    {
        // Tints the first Image in this object or its children as well as every layer's images.
        Image image = GetComponentInChildren<Image>();
        if (image != null)
        {
            image.color = color;
        }

        for (int i = 0; i < _zoneLayers.Length; i++)
        {
            ZoneLayer zone = _zoneLayers[i];
            zone.SetColor(color);
        }
    }

    public void Lock()
    {
        SetZoneColor(_zoneData.LockedColor);
        CreateLockObj();
        _lockObject.SetActive(true);
    }

    /// <summary>
    /// After a zone is bought: a locked zone that it opened loses its lock and price, and a zone
    /// still locked shows its price for the stages now open.
    /// </summary>
    public void UpdateLock()
    {
        // With no buy button, this zone was never a locked, buyable zone here, so there is nothing
        // to refresh.
        if (_unlockObject == null)
        {
            return;
        }

        Destroy(_unlockObject);
        if (StageDataManager.IsZoneUnlocked(_zoneIndex))
        {
            Destroy(_lockObject);
            SetZoneColor(Color.white);
        }
        else
        {
            // Still locked: a new buy button is made so its price counts the stages that are now
            // open.
            Lock();
            CreateUnlockObj();
        }
    }

    public void Unlock(Callback onComplete)
    {
        // Calling SetZoneColor also fills each layer's image list, which FlashZone needs before
        // StartPlayFlash.
        SetZoneColor(_zoneData.LockedColor);
        CreateLockObj();
        if (_lockObject != null)
        {
            Destroy(_lockObject);
        }

        // The delay before the flash is the length of the effect prefab's "Unlock" animation clip.
        float showEffectTime = EffectFactory.Instance.UnlockZone.GetComponent<Animator>().GetLength("Unlock");
        GameObject go = Instantiate(EffectFactory.Instance.UnlockZone, transform);
        var effectTransform = go.GetComponent<RectTransform>();
        effectTransform.anchoredPosition = EffectFactory.Instance.UnlockZone.GetComponent<RectTransform>().anchoredPosition;

        gameObject.DelayCall(showEffectTime,
            () => { FlashZone(() => { SetZoneColor(Color.white); onComplete.SafeInvoke(); }); });
    }

    private void FlashZone(Callback onComplete)
    {
        _unlockSequence = DOTween.Sequence();
        // The pop grows the zone to 110% of its current scale and back.
        float popScale = transform.localScale.x * 1.1f;
        for (int i = 0; i < _zoneLayers.Length; i++)
        {
            _zoneLayers[i].StartPlayFlash();
        }

        // Two yoyo loops of 0.15 s make the pop 0.3 s; flashIn runs alongside it, so flashOut,
        // appended after the longest joined tween, starts at 0.3 s.
        var popTween = transform.DOScale(popScale, ZoneFlashDuration * 0.5f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
        var flashIn = DOVirtual.Float(0, 1, ZoneFlashDuration * 0.5f, x =>
        {
            for (int i = 0; i < _zoneLayers.Length; i++)
            {
                _zoneLayers[i].SetFlashAmount(x);
            }
        }).SetEase(Ease.OutSine).OnComplete(() => { SetZoneColor(Color.white); });
        var flashOut = DOVirtual.Float(1, 0, ZoneFlashDuration * 0.5f, x =>
        {
            for (int i = 0; i < _zoneLayers.Length; i++)
            {
                _zoneLayers[i].SetFlashAmount(x);
            }
        }).SetEase(Ease.InSine)
            .OnComplete(() =>
            {
                // The flash material is swapped back for the default one only after flashOut
                // reaches 0.
                onComplete.SafeInvoke();
                for (int i = 0; i < _zoneLayers.Length; i++)
                {
                    _zoneLayers[i].EndPlayFlash();
                }
            });
        _unlockSequence.Join(popTween);
        _unlockSequence.Join(flashIn);
        _unlockSequence.Append(flashOut);
    }

    private void OnBuyUnlockZone(bool success)
    {
        if (!success)
        {
            return;
        }

        // Opens stage 1 of this zone, then disables screen input until the unlock animation
        // finishes.
        StageDataManager.UnlockToStage(_zoneIndex, 1);
        StageSelection.Instance.EnableUI(false);
        StageSelection.Instance.UpdateZones();
        StageSelection.Instance.PlayUnlockZone(_zoneIndex, () =>
        {
            StageSelection.Instance.EnableUI(true);
            // Jumps the scroller to the new zone once the animation is done.
            StageSelection.Instance.HorizontalScrollSnap.ScrollImmediately(_zoneIndex);
        });
        Destroy(_unlockObject);
    }

    private void OnDestroy()
    {
        _unlockSequence.SafeKill();
    }
}
