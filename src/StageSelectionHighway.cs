/*
 * Moves a truck along a road on the stage selection screen to follow the horizontal page scroller.
 * Init subscribes to the scroller's scroll and scroll-finish events and sizes the truck to the
 * screen aspect. The road drifts and wraps while pages scroll. Once StartMove has run, finishing a
 * scroll on an unlocked zone tweens the truck to that zone, flipped while it drives back to a
 * lower zone.
 */
using DG.Tweening;
using UnityEngine;

public class StageSelectionHighway : MonoBehaviour
{
    /// <summary>
    /// Holds the truck's position in the world; _truckRenderTransform is the visible child that is
    /// offset and flipped.
    /// </summary>
    [SerializeField] private Transform _truckTransform;
    [SerializeField] private Transform _truckRenderTransform;
    [SerializeField] private Transform _roadTransform;

    private static readonly float TruckMoveDuration = 0.8f;

    private Tween _truckMoveTween;
    private float _originalTruckPosX;
    private float _worldWidth;
    /// <summary>
    /// Starts at -1 so that the first accepted OnScrollFinish always starts a move.
    /// </summary>
    private int _currentPageIndex = -1;
    private float _currentPageLerp;
    private bool _isStart;
    private float _roadSpriteWidth;

    private void Awake()
    {
        // The sprite's pixel width is the wrap length for the road in OnScroll.
        _roadSpriteWidth = _roadTransform.GetComponent<UnityEngine.UI.Image>().sprite.rect.width;
    }

    public void Init()
    {
        StageSelection.Instance.HorizontalScrollSnap.OnScrollFinishCallback += OnScrollFinish;
        StageSelection.Instance.HorizontalScrollSnap.OnScrollCallback += OnScroll;
        _worldWidth = Configs.StandardScreenWidth;
        // Scales the truck by how far the screen aspect is from the standard ratio; a screen
        // exactly at StandardScreenRatio gives 1.
        float scale = (float)Screen.width / Screen.height / Configs.StandardScreenRatio;
        _truckRenderTransform.SetScaleXY(scale, scale);
        _originalTruckPosX = _truckTransform.localPosition.x;

        // _isStart is still false here, so this call returns early and the truck does not move
        // yet.
        OnScrollFinish(GamePrefs.CurrentZone);
    }

    public void StartMove()
    {
        _isStart = true;
        // Places the truck on the current zone right away, so the following OnScrollFinish tweens
        // to where it already is and records the page index.
        _truckTransform.SetLocalPositionX((GamePrefs.CurrentZone - 1) * _worldWidth + _originalTruckPosX);
        OnScrollFinish(GamePrefs.CurrentZone);
    }

    private void OnScroll(float pageLerp)
    {
        // Page 1 puts the render offset at 0 and page 2 at -_worldWidth, so the truck scrolls with
        // the pages.
        _truckRenderTransform.SetLocalPositionX((-pageLerp + 1) * _worldWidth);
        // Moves the road by how much the page position changed since the last call, times the
        // world width.
        _roadTransform.TranslateLocalX((_currentPageLerp - pageLerp) * _worldWidth);

        // Keeps the road offset within plus or minus one sprite width so the tiled road never runs
        // out.
        while (_roadTransform.localPosition.x > _roadSpriteWidth)
            _roadTransform.TranslateLocalX(-_roadSpriteWidth);
        while (_roadTransform.localPosition.x < -_roadSpriteWidth)
            _roadTransform.TranslateLocalX(_roadSpriteWidth);

        _currentPageLerp = pageLerp;
    }

    private void OnScrollFinish(int pageIndex)
    {
        // Clamps to zones 1 to ZoneCount, so pages outside that range act as the nearest zone.
        pageIndex = Mathf.Clamp(pageIndex, 1, Configs.ZoneCount);
        if (!_isStart || _currentPageIndex == pageIndex || !StageDataManager.IsZoneUnlocked(pageIndex))
        {
            return;
        }

        _truckMoveTween.SafeKill();
        // Each zone is one world width to the right; page 3 gives _originalTruckPosX + 2 *
        // _worldWidth.
        float moveX = _originalTruckPosX + (pageIndex - 1) * _worldWidth;
        _truckMoveTween = _truckTransform.DOLocalMoveX(moveX, TruckMoveDuration).SetEase(Ease.OutSine);

        _truckRenderTransform.SetFlipX(false);
        // Flipped only while the tween runs toward a lower zone, then set back when it completes.
        if (_currentPageIndex > pageIndex)
        {
            _truckMoveTween.OnStart(() => _truckRenderTransform.SetFlipX(true))
                .OnComplete(() => _truckRenderTransform.SetFlipX(false));
        }

        _currentPageIndex = pageIndex;
    }

    private void OnDestroy()
    {
        _truckMoveTween.SafeKill();
    }
}
