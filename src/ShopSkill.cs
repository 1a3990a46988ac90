/*
 * Builds and runs the shop's skill tab: a grid with one button per skill, then a coming-soon
 * button, each given a show delay by its index. Init must run before Start, because the
 * notification handler indexes the button array that Init creates. Buying a skill raises its
 * stored level, plays an upgrade popup, focuses and inspects the skill, and refreshes notification
 * state. Focusing the tab on the first stage page shows at most one new-unlock popup at a time.
 */
using Talratec;
using Talratec.Private;

public class ShopSkill : ShopTab {
	private ShopSkillButton[] _skillButtons;
	private ShopBaseButton _comingSoonButton;

    /// <summary>
    /// Holds the skill now shown in the inspector, with None meaning none; SelectSkill returns
    /// early when asked for this same skill.
    /// </summary>
    private SkillType _focusingSkill = SkillType.None;

	private void Start() {
		Messenger.AddListener( EventID.ShopNotificationUpdated, OnShopNotificationUpdated );
		OnShopNotificationUpdated();
		ShopManager.Instance.OnFocusItem += OnFocusItem;
	}

	private void OnDestroy() {
		Messenger.RemoveListener( EventID.ShopNotificationUpdated, OnShopNotificationUpdated );
	}

	public override void Init() {
		_skillButtons = new ShopSkillButton[Configs.TotalSkill];
		var grid = SingletonScriptableObject<PrefabFactory>.Instance.ShopGroupGrid.Create( _contentRoot.transform ).transform;
		for ( int i = 0; i < Configs.TotalSkill; i++ ) {
			_skillButtons[i] = SingletonScriptableObject<PrefabFactory>.Instance.ShopSkillButton.Create( grid ).GetComponent<ShopSkillButton>();
            // Button i is bound to (SkillType)i, and BuySkill relies on this when it indexes the
            // array by (int)skill.
            _skillButtons[i].Init( (SkillType)i );
			_skillButtons[i].SetShowDelay( i );
		}

		_comingSoonButton = SingletonScriptableObject<PrefabFactory>.Instance.ShopComingSoonButton.Create( grid ).GetComponent<ShopBaseButton>();
		// Its delay index is TotalSkill, so it comes after the last skill button; with 6 skills it
		// gets 6.
		_comingSoonButton.SetShowDelay( Configs.TotalSkill );

		// The base Init hides the content root, so the tab starts unfocused.
		base.Init();
	}

	protected override void SetEnabled( bool enabled ) {
		// Show animations replay only on a change from hidden to shown. The check runs before
		// base.SetEnabled activates the root.
		if ( !_contentRoot.activeInHierarchy && enabled ) {
			for ( int i = 0; i < _skillButtons.Length; i++ ) {
				_skillButtons[i].PlayShow();
			}
			_comingSoonButton.PlayShow();
		}
		base.SetEnabled( enabled );
		// Every show or hide clears the focused skill, so the next SelectSkill call runs in full.
		_focusingSkill = SkillType.None;
	}

	private void OnShopNotificationUpdated() {
		for ( int i = 0; i < Configs.TotalSkill; i++ ) {
            var skill = (SkillType)i;
			_skillButtons[i].SetUpgradeable( !skill.UpgradeableNotified() );
		}
	}

	public override void Focus() {
		base.Focus();
        // Unlock popups appear only on page 0 of the stage scroll, and only while normal or high
        // notifications exist.
        if ( StageSelection.Instance.HorizontalScrollSnap.PageIndex != 0 ) {
            return;
        }
		if ( ShopNotificationManager.NumNotificationNormal <= 0 && ShopNotificationManager.NumNotificationHigh <= 0 ) {
			return;
		}
        for (int i = 0; i < Configs.TotalSkill; i++) {
	        var skill = (SkillType)i;
			// The first skill whose unlock hasn't been shown gets a popup and is marked as shown,
			// and the loop stops. The popup's close calls Focus again, which moves on to the next
			// such skill, so popups chain one after another.
			if ( !skill.UnlockNewShowed() ) {
				var data = SingletonScriptableObject<ShopConfig>.Instance.SkillConfig.GetSkillData( skill );
				var popup = ShopUnlockPopup.Create( _skillButtons[i].Icon.transform, data.Icon, SingletonScriptableObject<SpriteFactory>.Instance.FrameLocked, data.Icon, SingletonScriptableObject<SpriteFactory>.Instance.FrameLocked, true, true );
				popup.OnClosed += Focus;
				skill.SetUnlockNewShowed();
				ShopNotificationManager.Update();
				break;
			} else {
				_skillButtons[i].SetUpgradeable( !skill.UpgradeableNotified() );
			}
        }
	}

	private void OnFocusItem( bool isFocus ) {
		if ( !isFocus ) {
			_focusingSkill = SkillType.None;
		}
	}
	
	/// <summary>
	/// 구매 후 실행되는 함수
	/// </summary>
	public void BuySkill( SkillType skill ) {
		// Only these six skills raise a level; any other value returns before any button or popup
		// is touched.
		switch ( skill ) {
			case SkillType.GroundAttack: GamePrefs.GroundAttackLevel++; break;
			case SkillType.AirAttack: GamePrefs.AirAttackLevel++; break;
			case SkillType.DoubleJump: GamePrefs.DoubleJumpLevel++; break;
			case SkillType.HoldThrow: GamePrefs.HoldThrowLevel++; break;
			case SkillType.Shooting: GamePrefs.ShootingAttackLevel++; break;
			case SkillType.SpecialSkill: GamePrefs.SpecialSkillLevel++; break;
			default: return;
		}

		var button = _skillButtons[(int)skill];
		var config = SingletonScriptableObject<ShopConfig>.Instance.SkillConfig;
        var icon = config.GetSkillData( skill ).Icon;
        // The level has already been raised, so the before frame is taken from the level below.
        var beforeFrame = GetFrame( skill, skill.GetLevel( -1 ) );
        // The before icon is grayed when the skill was at level 0, meaning this purchase unlocked
        // it.
        bool grayScaleBefore = skill.GetLevel( -1 ) == 0;
        var popup = ShopUnlockPopup.Create( button.Icon.transform, icon, beforeFrame, config.GetSkillData( skill ).Icon, GetFrame( skill, skill.GetLevel() ), grayScaleBefore );
        // The button's UI is rebuilt only when the popup reports that it has closed.
        popup.OnClosed += button.ConstructUI;
		SelectSkill( skill, button.transform );
		ShopManager.ShopMisc.RefreshShopBooster();
		// InspectSkill is called again here because SelectSkill returns early when the skill is
		// already focused.
		ShopManager.Inspector.InspectSkill( skill, skill.GetLevel() );

		// The notify state follows CanBuy for the newly raised level.
		if ( config.GetBuyData( skill ).CanBuy ) {
			skill.SetNotifyState( true );
		} else {
			skill.SetNotifyState( false );
		}
		ShopNotificationManager.Update();
        popup.OnClosed += MissionManager.OnUpgradeSkill;
	}
	public void SelectSkill( SkillType skill, UnityEngine.Transform target ) {
		if ( skill == _focusingSkill ) {
            return;
        }
        _focusingSkill = skill;
        
        int level = skill.GetLevel();
		ShopManager.Inspector.InspectSkill( skill, level, true );

		ShopManager.Instance.FocusItem( target );
		// The preview shows the next level, one above the current one.
		ShopManager.PreviewManager.PreviewSkill( skill, skill.GetLevel( 1 ) );

		// Selecting a skill marks its upgrade notice as notified and refreshes the counts, but
		// only the first time.
		if ( !skill.UpgradeableNotified() ) {
			skill.SetNotifyState( true );
			ShopNotificationManager.Update();
		}
	}

	public UnityEngine.Sprite GetFrame( SkillType skill, int level ) {
		// The max level uses the maxed frame. Otherwise level 1 maps to Frames[0], and level 0 or
		// less uses the locked frame.
		if ( level >= skill.GetMaxLevel() ) {
			return SingletonScriptableObject<SpriteFactory>.Instance.FrameMaxed;
		} else if ( level <= 0 ) {
			return SingletonScriptableObject<SpriteFactory>.Instance.FrameLocked;
		} else {
			// With a max of 5, for example, level 3 reads Frames[2], so Frames needs at least max
			// − 1 entries.
			return SingletonScriptableObject<SpriteFactory>.Instance.Frames[ level - 1 ];
		}
	}
}
