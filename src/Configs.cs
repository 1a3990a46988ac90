using System;
using UnityEngine;

public static class Configs
{
	public const float StandardScreenWidth = 1920.0f;
	public const float StandardScreenHeight = 1080.0f;
	public const float StandardScreenRatio = StandardScreenWidth / StandardScreenHeight;
	public const int NumGunSkinSprite = 4;
	public const int ZoneCount = 4;
	public const float PlayerReviveDelayTime = 0.2f;
	public const float ElasticShakeLength = 0.3f;
	public const float ElasticShakeSpeed = 7.0f;

	public const int AirAttackMaxLevel = 3;
	public const int AirAttackLevel1MaxHit = 1;
	public const int AirAttackLevel2MaxHit = 1;
	public const int AirAttackLevel3MaxHit = 2;

	public const int ShootingAttackMaxLevel = 5;
	public const int GroundAttackMaxLevel = 5;

	public static readonly float AdsRequestInterval = 5.0f;
	public static readonly float MaxAdsRequestInterval = 30.0f;
	public static readonly float RewardedItemMaxRemainingPercentage = 80.0f;
	public static readonly float RewardedGunPercentage = 50.0f;
	public static readonly int RewardedCoinLv1Count = 10;
	public static readonly int RewardedCoinLv2Count = 5;
	public static readonly int RewardedCoinLv3Count = 3;
#if UNITY_ANDROID
	public static readonly string AdsID = "YOUR_ADMOB_APP_ID";
	public static readonly string BannerID = "YOUR_ADMOB_BANNER_ID";
	public static readonly string InterstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
	public static readonly string RewardedVideoID = "YOUR_ADMOB_REWARDED_VIDEO_ID";
#elif UNITY_IOS
	public static readonly string AdsID = "YOUR_ADMOB_APP_ID";
	public static readonly string BannerID = "YOUR_ADMOB_BANNER_ID";
	public static readonly string InterstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
	public static readonly string RewardedVideoID = "YOUR_ADMOB_REWARDED_VIDEO_ID";
#else
	public static readonly string AdsID = "unexpected_platform";
	public static readonly string BannerID = "unused";
	public static readonly string InterstitialID = "unused";
	public static readonly string RewardedVideoID = "unused";
#endif

	public static readonly string UnityInterstitialID = "video";
	public static readonly string UnityRewardedVideoID = "rewardedVideo";
	public static readonly string UnityGameID = "YOUR_UNITY_GAME_ID";

	public static readonly string FacebookURL = "https://www.facebook.com/ExampleGamePage/";
	public static readonly int CoinsPerGem = 20;

	public static readonly int UnlockShopLevel = 2;
	public static readonly int UnlockManaLevel = 3;
	
	public static readonly int BonusPerManaPercent = 1;
	public static readonly int BonusPerHPPercent = 1;

	public static readonly int[] ZoneStages = { 8, 8, 8, 8 };

	public static readonly float BossHPBarAppearDuration = 1.0f;
	public static readonly float BossVirtualBarDelay = 0.5f;
	public static readonly float BossVirtualBarFollowDuration = 1.0f;
	public static readonly float BossGunDamageTake = 0.1f; // percentage

	public static readonly int HPPerSeed = 12;
	public static readonly int ManaPerSeed = 12;
	public static readonly int DamagePerSeed = 12;

	public static readonly float TileWidth = 0.9f;
	public static readonly float TileHeight = TileWidth;

	public static readonly float CollisionEps = 0.05f;
	public static readonly float CollisionPadding = 0.05f;

	public static readonly int MaxStage = 8;
	public static readonly int PlayerMaxLevel = 10;
	public static readonly int EnemyMaxLevel = 3;
	public static readonly int EnemyMaxDifficult = 3;
	public static readonly int CoinMaxLevel = 3;
	public static readonly int HpMaxLevel = 4;
	public static readonly int ManaMaxLevel = 4;
	public static readonly int GunMaxLevel = 5;

	public static readonly float EffectMinTime = 10.0f;

	public static readonly float PlayerCheckpointOffsetX = -TileWidth;

	public static readonly int PhoneNavButtonsPaddingLeft = 100;
	public static readonly int PhoneNavButtonsPaddingBottom = 20;
	public static readonly int PhoneNavButtonsSpace = 150;
	public static readonly int PhoneActionButtonsPaddingRight = 100;
	public static readonly int PhoneActionButtonsPaddingBottom = 20;
	public static readonly int PhoneActionButtonsHSpace = 120;
	public static readonly int PhoneActionButtonsVSpace = 30;
	public static readonly int PhoneButtonsTouchPadding = 100;
	public static readonly Vector3 PhoneOffsetCarSelectGlowLock = new Vector3(0.0f, 0.32f, 0.0f);

	public static readonly int TabletNavButtonsPaddingLeft = 50;
	public static readonly int TabletNavButtonsPaddingBottom = 50;
	public static readonly int TabletNavButtonsSpace = 100;
	public static readonly int TabletActionButtonsPaddingRight = 50;
	public static readonly int TabletActionButtonsPaddingBottom = 50;
	public static readonly int TabletActionButtonsHSpace = 100;
	public static readonly int TabletActionButtonsVSpace = 50;
	public static readonly int TabletButtonsTouchPadding = 50;
	public static readonly Vector3 TabletOffsetCarSelectGlowLock = new Vector3(0.0f, 0.25f, 0.0f);

	public static readonly float EnemyNormalWindowHPadding = 1 * TileWidth;
	public static readonly float EnemyNormalWindowVPadding = 1 * TileHeight;

	public static readonly float NavigationWindowPaddingLeft = 1.0f;
	public static readonly float NavigationWindowPaddingTop = 1.8f;
	public static readonly float NavigationWindowPaddingRight = 1.0f;
	public static readonly float NavigationWindowPaddingBottom = 2.925f;

	public static int GetItemLevel(ItemType type, int level)
	{
		switch (type)
		{
			case ItemType.Coin:
				return Mathf.Clamp(level, 1, Configs.CoinMaxLevel);
			case ItemType.Hp:
				return Mathf.Clamp(level, 1, Configs.HpMaxLevel);
			case ItemType.Mana:
				return Mathf.Clamp(level, 1, Configs.ManaMaxLevel);
			default:
				return 1;
		}
	}

	public static bool IsStageExist(int zone, int stage)
	{
		if (zone <= 0 || zone > Configs.ZoneCount) return false;
		if (stage <= 0 || stage > Configs.ZoneStages[zone - 1]) return false;
		return true;
	}

	public static int GetItemMaxLevel(ItemType type)
	{
		switch (type)
		{
			case ItemType.Coin:
				return CoinMaxLevel;
			case ItemType.Hp:
				return HpMaxLevel;
			case ItemType.Mana:
				return ManaMaxLevel;
			default:
				return 1;
		}
	}

	public static readonly string TextNotEnoughGems = "Not enough gems!";
	public static readonly string TextWarning = "Warning";
	public static readonly string TextOverwriteCheckpointDataFormat = "Save data at stage {0}-{1} will be lost";
	public static readonly string TextResetCheckpoint = "Your checkpoint data will be lost";
	public static readonly string TextInternetError = "No internet connection!";
	public static readonly string TextVideoCanceled = "You didn't finish video!";
	public static readonly string TextAdsNotReady = "Video not ready, come back late!";
	public static readonly string TextWatchAdsGetCoinFormat = "Watch a video to get <color=white>{0}~</color>?";
	public static readonly string ConfirmReplaceMission = "Do you want to replace mission?";
	public static readonly string ConfirmFinishMission = "Do you want to finish mission?";
	public static readonly string TextConfirmQuitGame = "Are you sure you want to\nquit game?";
	public static readonly string TextBoosterDamageInspectorFormat = "Increase <color=#00FF00>{0}</color> damage";
	public static readonly string TextBoosterManaInspectorFormat = "Give extra <color=#00ABFF>{0}</color> mana";
	public static readonly string TextBoosterShieldInspectorFormat = "Create a shield block <color=#00FFFF>{0}</color> damage";
	public static readonly string TextGemPackInspectorFormat = "Add {0}[";
	public static readonly string TextCoinPackInspectorFormat = "Add {0}]";
	public static readonly string TextStarPackInspectorSingular = "Add 1\\";
	public static readonly string TextStarPackInspectorPluralFormat = "Add {0}\\";
	public static readonly string TextInspectEnforceAdsTitle = "Remove Ads";
	public static readonly string TextInspectEnforceAdsContent = "All enforce Ads will be removed";
	public static readonly string TextInspectAdsChestTitle = "Remove chest Ads";
	public static readonly string TextInspectAdsChestContent = "You won't have to watch ads to get rewards in chest";
	public static readonly string TextInspectDoubleCoinTitle = "Double coin";
	public static readonly string TextInspectDoubleCoinContent = "X2 your coin reward at the end of stage";
	public static readonly string TextInspectFreeCheckpointTitle = "Continue for free";
	public static readonly string TextInspectFreeCheckpointContent = "Free resume game at check point!";

	public static readonly string TextDailyRewardTitle = "Daily Reward";
	public static readonly string TextDailyRewardContentFormat = "Add {0} {1}{2}";

	public static readonly string TextCloudDataChangedTitle = "Sync data";
	public static readonly string TextCloudDataChangedMessage = "Data changed";
	public static readonly string TextCloudAccountChangedTitle = "Sync data";
	public static readonly string TextCloudAccountChangedMessage = "Account changed";
	public static readonly string TextCloudReloadButton = "Reload";

	private static int _numCostume = -1;
	public static int NumCostume
	{
		get
		{
			if (_numCostume < 0)
			{
				_numCostume = Enum.GetValues(typeof(CostumeType)).Length;
			}
			
			return _numCostume;
		}
	}

	public static CostumeType[] CostumeOrder = new CostumeType[]
	{
		CostumeType.Default,
		CostumeType.SantaClaus,
		CostumeType.SomiBlue,
		CostumeType.Zebra,
		CostumeType.Zombie,
		CostumeType.Tarzan,
		CostumeType.SomiRed,
		CostumeType.Bunny,
		CostumeType.Orange,
		CostumeType.Panda,
		CostumeType.Knight,
		CostumeType.Viking,
		CostumeType.SWAT,
		CostumeType.Cowboy
	};

	private static int _totalSkill = -1;
	public static int TotalSkill
	{
		get
		{
			if (_totalSkill < 0)
			{
				_totalSkill = Enum.GetValues(typeof(SkillType)).Length - 1;
			}
			return _totalSkill;
		}
	}
	
	public static readonly int DoubleJumpMaxLevel = 3;
	public static readonly int SpecialSkillMaxLevel = 5;
	public static readonly int HoldThrowMaxLevel = 3;
	public static readonly int[] GroundAttackMaxHit = new int[]{3, 4, 4, 5, 5};

	public static bool IsSkillUnlockUse(this int level)
	{
		return level > 0;
	}

	public static int GetGroundAttackMaxHit(int level)
	{
		level = Mathf.Clamp(level, 1, GroundAttackMaxLevel);
		return GroundAttackMaxHit[level - 1];
	}
	
	public static int GetAirAttackMaxHit(int level)
	{
		if (level == 1) return AirAttackLevel1MaxHit;
		if (level == 2) return AirAttackLevel2MaxHit;
		if (level == 3) return AirAttackLevel3MaxHit;
		return 1;
	}

	/******* ANALITYC *******/
	public static readonly float TotalPlayedTimeMin = 8400f; // seconds
	public static readonly float DailyPlayedTimeMin = 30 * 60f; // seconds
	public static readonly float SessionsTimeAverage = 0f;
	public static readonly float LastSessionMin = 25 * 60f; // seconds
	public static readonly int CoinUsedMin1 = 5000;
	public static readonly int CoinUsedMin2 = 10000;
	public static readonly float MoneyUsedMin1 = 1f;
	public static readonly float MoneyUsedMin2 = 2f;
	public static readonly int WeightPriority1 = 3;
	public static readonly int WeightPriority2 = 5;
	public static readonly int WeightPriority3 = 7;
	public static readonly float SpecialOfferTime = 24 * 60 * 60f;
	public static readonly float DailyRewardTime = 24 * 60 * 60f;
	public static readonly int DayPriority1 = 3;
	public static readonly int DayPriority2 = 5;
	public static readonly int DayPriority3 = 7;
}
