/*
 * Runs the shop screen. It owns the costume, skill and misc tab components on its GameObject, the
 * vertical scroll view, the item focus marker, the preview and the inspector, and exposes them
 * statically through the singleton. Start forwards sideways drags to the stage selection's page
 * snap, creates the focus marker and initializes the tabs. Switching tabs unfocuses the old tab,
 * focuses the new one, restyles the three tab buttons and raises OnSwitchTab. ScrollTo tweens the
 * list to a content-local y, and clicks or page drags hide the focus marker.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Talratec.Private;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ShopManager : SimpleSingleton<ShopManager>, IPointerClickHandler {
	public enum Tab {
		Costume,
		Skill,
		Misc,
	}
	private static readonly Color HideTabColor = new Color( 0.7f, 0.7f, 0.7f, 1f );
	private static readonly Vector3 FocusTabScale = new Vector3( 1.05f, 1.05f, 1f );
	private static readonly Vector3 HideTabScale = new Vector3( 0.95f, 0.95f, 1f );

	[SerializeField, Header("Tabs")]
	private Button _btnCostumeTab;
	[SerializeField] private Button _btnSkillTab;
	[SerializeField] private Button _btnMiscTab;

	[SerializeField, Header("UI References")]
	private Button _btnClose;
	[SerializeField]
	private Transform _contentTransform = null;
	[SerializeField]
	private ScrollRect _scrollRect = null;
	[SerializeField]
	private PreviewManager _previewManager = null;
	[SerializeField]
	private ShopInspector _inspector = null;

	private ShopCostume _shopCostume;
	private ShopSkill _shopSkill;
	private ShopMisc _shopMisc;
	
	private Vector2 _lastScrollPos;
	/// <summary>
	/// Starting on Skill means the first SwitchTab in InitTabs unfocuses and then refocuses that
	/// same tab.
	/// </summary>
	private Tab _currentTab = Tab.Skill;
	private GameObject _focusObj;
	
	public ScrollRect ScrollRect { get{ return _scrollRect; } }
	public static ShopInspector Inspector { get{ return Instance._inspector; } }
	public static PreviewManager PreviewManager { get { return Instance._previewManager; } }
	public static ShopCostume ShopCostume { get { return Instance._shopCostume; } }
	public static ShopSkill ShopSkill { get { return Instance._shopSkill; } }
	public static ShopMisc ShopMisc { get { return Instance._shopMisc; } }

	/// <summary>
	/// The tab components must sit on this same GameObject, because the static accessors read them
	/// from the instance.
	/// </summary>
	protected override void Awake () {
		base.Awake();
		_shopCostume = GetComponent<ShopCostume>();
		_shopSkill = GetComponent<ShopSkill>();
		_shopMisc = GetComponent<ShopMisc>();
	}

	private void Start () {
		InitScroll();
		// InitFocusObj must run before InitTabs, because SwitchTab hides the focus marker.
		InitFocusObj();
		InitSelect();
		InitTabs();
		_btnClose.onClick.AddListener( StageSelection.Instance.CloseShop );
	}

	private void OnFocusShop() {
		GetShopTab( _currentTab ).Focus();
	}

	public void FocusAndBuyCostume( CostumeType type ) {
		StageSelection.Instance.GoToShop();
		SwitchTab( ShopManager.Tab.Costume );
		gameObject.DelayCall( 0.5f, () => _shopCostume.FocusAndBuyCostume( type ) );
	}	

	public void FocusMisc( ShopMisc.Group group, int index = 0 ) {
		StageSelection.Instance.GoToShop();
		if ( _currentTab != ShopManager.Tab.Misc ) {
			SwitchTab( ShopManager.Tab.Misc );
		}
		// FocusGroup runs at the end of the current frame, after the tab switch has been applied.
		StartCoroutine( IEDelayOneFrame( () => _shopMisc.FocusGroup( group, index ) ) );
	}

	private IEnumerator IEDelayOneFrame( Callback callback ) {
		yield return new WaitForEndOfFrame();
		callback.SafeInvoke();
	}

	public event Callback<Tab> OnSwitchTab;
	private void InitTabs() {
		_shopCostume.Init();
		_shopSkill.Init();
		_shopMisc.Init();

		_currentTab = Tab.Skill;
		_btnCostumeTab.onClick.AddListener( () => OnClickSwitchTab( Tab.Costume ) );
		_btnSkillTab.onClick.AddListener( () => OnClickSwitchTab( Tab.Skill ) );
		_btnMiscTab.onClick.AddListener( () => OnClickSwitchTab( Tab.Misc ) );

		SwitchTab( _currentTab );
		ScrollTo( 0 );
	}
	private void OnClickSwitchTab( Tab tab ) {
		// Clicking the tab that is already current does nothing, so that tab is not unfocused and
		// refocused.
		if ( _currentTab == tab ) {
			return;
		}
		SwitchTab( tab );
	}
	private void SwitchTab( Tab tab ) {
		// Unfocus reads the old _currentTab, so it must run before the assignment.
		GetShopTab( _currentTab ).Unfocus();
		_currentTab = tab;
		GetShopTab( _currentTab ).Focus();

		OnSwitchTab.SafeInvoke( tab );

		UpdateTabUI( _btnCostumeTab.transform, tab != Tab.Costume );
		UpdateTabUI( _btnSkillTab.transform, tab != Tab.Skill );
		UpdateTabUI( _btnMiscTab.transform, tab != Tab.Misc );

		_focusObj.SetActive( false );
	}
	private void UpdateTabUI( Transform tab, bool isHide ) {
		Color tabColor = isHide ? HideTabColor : Color.white;
		Vector3 scale = isHide ? HideTabScale : FocusTabScale;
		// Every Image under the tab is tinted except those that carry a ShopNotifyIcon, which keep
		// their own colour.
		tab.TraverseComponentsInChildren<Image>( img => {
			if ( img.GetComponent<ShopNotifyIcon>() == null ) {
				img.color = tabColor;
			}
		} );
		tab.localScale = scale;
	}
	private ShopTab GetShopTab( Tab tab ) {
		switch ( tab ) {
			case Tab.Costume: return _shopCostume;
			case Tab.Misc: return _shopMisc;
			case Tab.Skill: return _shopSkill;
		}
		// Any other value logs an error and returns null.
		Debug.LogErrorFormat( "Undefined {0}: {1}", typeof( Tab ).ToString(), tab );
		return null;
	}

	private void InitScroll() {
		// Drags on the scroll view are forwarded to PassDragUI, whose sideways events drive the
		// stage selection's horizontal page snap. The ScrollRect must carry a
		// ScrollRectMultiTouchFix, or this throws NullReferenceException.
		var scrollFix = _scrollRect.GetComponent<ScrollRectMultiTouchFix>();
		var passDragUI = gameObject.AddComponent<PassDragUI>();
		scrollFix.OnBeginDragCallback += passDragUI.OnBeginDrag;
		scrollFix.OnDragCallback += passDragUI.OnDrag;
		scrollFix.OnEndDragCallback += passDragUI.OnEndDrag;
		passDragUI.OnPassDragBeginX += OnPassDragBeginX;
		passDragUI.OnPassDragX += OnPassDragX;
		passDragUI.OnPassDragEndX += OnPassDragEndX;
		_scrollRect.onValueChanged.AddListener( OnScroll );
		StageSelection.Instance.HorizontalScrollSnap.OnScrollFinishCallback += OnScrollFinish;
	}
	private void OnPassDragBeginX( PointerEventData eventData ) {
		_lastScrollPos = _scrollRect.normalizedPosition;
		UnfocusItem();
		StageSelection.Instance.HorizontalScrollSnap.OnBeginDrag( eventData );
	}
	private void OnPassDragX( PointerEventData eventData ) {
		// Restoring the position saved when the drag began keeps the list from moving up or down
		// while the drag pages sideways.
		_scrollRect.normalizedPosition = _lastScrollPos;
		StageSelection.Instance.HorizontalScrollSnap.OnDrag( eventData );
	}
	private void OnPassDragEndX( PointerEventData eventData ) {
		StageSelection.Instance.HorizontalScrollSnap.OnEndDrag( eventData );
	}
	public void OnPointerClick( PointerEventData eventData ) {
		UnfocusItem();
	}
	private void OnScrollFinish( int page ) {
		// Page 0 is treated as the shop page, and reaching it refocuses the current tab.
		if ( page == 0) {
			OnFocusShop();
		}
	}
	private void OnScroll( Vector2 contentPos ) {
		// Only the costume tab reacts to scrolling.
		switch ( _currentTab ) {
			case Tab.Costume: _shopCostume.OnScroll( contentPos ); break;
		}
	}

	public event Callback<bool> OnFocusItem;
	private void InitSelect() {
		StageSelection.Instance.HorizontalScrollSnap.OnPointerDownCallback += UnfocusItem;
	}
	private void InitFocusObj() {
		_focusObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopFocusObj.CreateLocal( _contentTransform );
		_focusObj.SetActive( false );
	}
	public void FocusItem( Transform target ) {
		_focusObj.SetShow( true );
		_focusObj.transform.SetParent( target );
		// As first sibling, the marker is drawn beneath the target's other children.
		_focusObj.transform.SetAsFirstSibling();
		_focusObj.transform.SetLocalPositionXY( 0, 0 );
		_focusObj.transform.localScale = Vector3.one;
		OnFocusItem.SafeInvoke( true );
	}
	public void UnfocusItem() {
		_focusObj.SetShow( false );
		OnFocusItem.SafeInvoke( false );
	}

	public void ScrollTo( float localPositionY, Callback onFinish = null ) {
		// Turns a content-local y into a normalized position with InverseLerp(viewport height,
		// content height, content height + y), clamped to 0–1. For a 1000-high viewport, 3000-high
		// content and y = -500, the value 2500 gives (2500 − 1000) / 2000 = 0.75.
		float normalizedPosY = Mathf.InverseLerp( _scrollRect.GetComponent<RectTransform>().rect.height, _scrollRect.content.rect.height, _scrollRect.content.rect.height + localPositionY );
		float from = _scrollRect.normalizedPosition.y;
		DOVirtual.Float( from, normalizedPosY, 0.4f, y => _scrollRect.verticalNormalizedPosition = y )
			.OnComplete(() => {
				// The end value is set again on completion, before onFinish runs, so callers see
				// the exact target.
				_scrollRect.verticalNormalizedPosition = normalizedPosY;
                onFinish.SafeInvoke();
			} );
	}

	public float GetScrollY() {
		return _scrollRect.content.localPosition.y;
	}
}
