/*
 * Holds all persisted game state as a list of property controllers and drives them together. The
 * constructor builds the list once in a fixed order, and each bulk operation loops over it; cloud
 * reads, writes and syncs skip controllers marked LocalOnly, while defaults, serialization and
 * deserialization cover all of them. A long data-version counter is bumped whenever a write or
 * sync changes something. SyncCloud snapshots the local and cloud versions into static fields, and
 * the SyncLatest rules read those fields to decide which side wins. The public properties are thin
 * pass-throughs to each controller's Value.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class GameData
{    
    /// <summary>
    /// Key of the first entry Serialize writes, paired with _gameVersion, ahead of every
    /// controller's output.
    /// </summary>
    const string gameVersionKey = "a1";

    int _gameVersion;
    /// <summary>
    /// Built once by the constructor; its order is the order of every loop and of the serialized
    /// text.
    /// </summary>
    PropertyController[] _propertyControllers;
    int _controllerCount;

    IntArrayController _hats;
    IntArrayController _shirts;
    IntArrayController _stars;

    /// <summary>
    /// Static, so every GameData instance and every SyncLatest call reads the same snapshot, which
    /// is set at the start of SyncCloud.
    /// </summary>
    static long LocalDataVersion { get; set; }
    static long CloudDataVersion { get; set; }
    /// <summary>
    /// A tie counts as local: local 5 and cloud 5 give true, while local 4 and cloud 6 give false.
    /// </summary>
    public static bool LocalLatest { get { return LocalDataVersion >= CloudDataVersion; } }

    /// <summary>
    /// The rules below take a local and a cloud value and return one merged value; the two boolean
    /// rules ignore both inputs and return a constant.
    /// </summary>
    public static bool SyncBoolTrue(bool localValue, bool cloudValue)
    {
        return true;
    }

    public static bool SyncBoolFalse(bool localValue, bool cloudValue)
    {
        return false;
    }
    
    public static int SyncIntMax(int localValue, int cloudValue)
    {
        return (localValue > cloudValue) ? localValue : cloudValue;
    }
    
    public static int SyncIntMin(int localValue, int cloudValue)
    {
        return (localValue < cloudValue) ? localValue : cloudValue;
    }

    /// <summary>
    /// Bitwise OR keeps any bit set on either side, e.g. 0b0101 and 0b0011 merge to 0b0111, so a
    /// flag set on either device survives the merge.
    /// </summary>
    public static int SyncFlags(int localValue, int cloudValue)
    {
        return localValue | cloudValue;
    }
    
    public static long SyncLongMax(long localValue, long cloudValue)
    {
        return (localValue > cloudValue) ? localValue : cloudValue;
    }
    
    public static long SyncLongMin(long localValue, long cloudValue)
    {
        return (localValue < cloudValue) ? localValue : cloudValue;
    }

    public static float SyncFloatMax(float localValue, float cloudValue)
    {
        return (localValue > cloudValue) ? localValue : cloudValue;
    }
    
    public static float SyncFloatMin(float localValue, float cloudValue)
    {
        return (localValue < cloudValue) ? localValue : cloudValue;
    }
    
    /// <summary>
    /// Picks a whole value by data version rather than by comparing values; it relies on the
    /// snapshot taken in SyncCloud, so calls at other times use the last sync's versions.
    /// </summary>
    public static T SyncLatest<T>(T localValue, T cloudValue)
    {
        return LocalLatest ? localValue : cloudValue;
    }

    /// <summary>
    /// Counter raised by one on every cloud write or sync that changed something; it is also the
    /// first entry in the controller list.
    /// </summary>
    LongController _dataVersion = new LongController("a2");
    
    #region Common
    /// <summary>
    /// Given SyncBoolFalse, which returns false whatever the local and cloud values are.
    /// </summary>
    BoolController _firstTime = new BoolController("b1", true, SyncBoolFalse);
    ProtectedIntController _coin = new ProtectedIntController("b2", "b3",
        new char[] { 'D', 'H', 'M', 'G', 'T', 'K', 'Q', 'L', 'E', 'I' }, new char[] { 'A', 'X', 'W', 'P', 'S', 'O', 'N', 'Z', 'J', 'F' });
    ProtectedIntController _gem = new ProtectedIntController("b4", "b5",
        new char[] { 'H', 'P', 'W', 'C', 'Q', 'X', 'U', 'K', 'G', 'Y' }, new char[] { 'V', 'M', 'L', 'I', 'R', 'E', 'J', 'A', 'F', 'D' });
    IntController _freeGem = new IntController("b51");
    DateTimeController _freeGemSpawnTime = new DateTimeController("b52");

    public bool FirstTime
    {
        get { return _firstTime.Value; }
        set { _firstTime.Value = value; }
    }
    
    public int Coin
    {
        get { return _coin.Value; }
        set { _coin.Value = value; }
    }
    
    public int Gem
    {
        get { return _gem.Value; }
        set { _gem.Value = value; }
    }

    public int FreeGem
    {
        get { return _freeGem.Value; }
        set { _freeGem.Value = value; }
    }
    
    public DateTime? FreeGemSpawnTime
    {
        get { return _freeGemSpawnTime.Value; }
        set { _freeGemSpawnTime.Value = value; }
    }
    
    void AddCommonControllers(List<PropertyController> controllers)
    {
        // Reads its limit from the economic config asset, so that asset must be reachable while
        // GameData is being constructed.
        _freeGem.Construct(SingletonScriptableObject<EconomicConfig>.Instance.FreeGemMax);
        // The free-gem count and spawn time stay on this device: the cloud loops skip them, though
        // Serialize and Deserialize still include them.
        _freeGem.LocalOnly = true;
        _freeGemSpawnTime.LocalOnly = true;
        controllers.Add(_firstTime, _coin, _gem, _freeGem, _freeGemSpawnTime);
    }
    #endregion

    #region Mission
    IntController _missionMaxLevel = new IntController("f1", 1);
    IntController _missionStartNextIndex = new IntController("f31");
    StringController _missionSelectedIndices = new StringController("f2");
    StringController _missionJson = new StringController("f3");
    IntController _missionChestId = new IntController("f4");
    IntController _missionChestCount = new IntController("f5", 1);
    IntController _missionChestKey = new IntController("f6");
    DateTimeController _missionChestUnlockTime = new DateTimeController("f7");
    BoolController _ratedGame = new BoolController("f8", false);
    BoolController _likedFacebook = new BoolController("f9", false);

    public int MissionMaxLevel
    {
        get { return _missionMaxLevel.Value; }
        set { _missionMaxLevel.Value = value; }
    }
    
    public int MissionStartNextIndex
    {
        get { return _missionStartNextIndex.Value; }
        set { _missionStartNextIndex.Value = value; }
    }
    
    public string MissionSelectedIndices
    {
        get { return _missionSelectedIndices.Value; }
        set { _missionSelectedIndices.Value = value; }
    }
    
    public string MissionJson
    {
        get { return _missionJson.Value; }
        set { _missionJson.Value = value; }        
    }
    
    public int MissionChestId
    {
        get { return _missionChestId.Value; }
        set { _missionChestId.Value = value; }
    }
    
    public int MissionChestCount
    {
        get { return _missionChestCount.Value; }
        set { _missionChestCount.Value = value; }
    }
    
    public int MissionChestKey
    {
        get { return _missionChestKey.Value; }
        set { _missionChestKey.Value = value; }
    }
    
    public DateTime? MissionChestUnlockTime
    {
        get { return _missionChestUnlockTime.Value; }
        set { _missionChestUnlockTime.Value = value; }
    }

    public bool RatedGame
    {
        get { return _ratedGame.Value; }
        set { _ratedGame.Value = value; }
    }
    
    public bool LikedFacebook
    {
        get { return _likedFacebook.Value; }
        set { _likedFacebook.Value = value; }
    }

    void AddMissionControllers(List<PropertyController> controllers)
    {
        _missionMaxLevel.LocalOnly = true;
        _missionStartNextIndex.LocalOnly = true;
        _missionSelectedIndices.LocalOnly = true;

        // Mission text is merged by Mission.Sync, which is given both values and the LocalLatest
        // result from the current snapshot.
        _missionJson.SyncFunc = (localValue, cloudValue) =>
        {
            return Mission.Sync(localValue, cloudValue, LocalLatest);
        };
        
        // Chest id, count, key and unlock time are grouped so that a chest from one side is never
        // paired with fields from the other.
        var missionChest = new CompositeController(_missionChestId, _missionChestCount, _missionChestKey, _missionChestUnlockTime);
        missionChest.SyncFunc = () =>
        {
            int localValue = _missionChestId.Value;
            int cloudValue = _missionChestId.CloudValue;
			bool changed = false;
            // The side with the higher chest id supplies the whole chest. Local 3 and cloud 5
            // reads all four fields from the cloud and reports a change. Local 5 and cloud 3
            // pushes all four up and reports none, since local data did not change.
            if (localValue < cloudValue)
            {
                missionChest.ReadCloud();
				changed = true;
            }
            else if (localValue > cloudValue)
            {
                missionChest.WriteCloud();
            }
            else
            {
                // Same chest on both sides: count and key are synced one by one, both always
                // called, and the unlock time is left as it is.
                if (_missionChestCount.SyncCloud())
                {
                    changed = true;
                }
                if (_missionChestKey.SyncCloud())
                {
                    changed = true;
                }
            }
        
			return changed;
        };
        
        controllers.Add(_missionMaxLevel, _missionStartNextIndex, _missionSelectedIndices, _missionJson, missionChest, _ratedGame, _likedFacebook);
    }
    #endregion Mission

    #region Player

    IntController _playerLevel = new IntController("c1", 1);
    IntController _star = new IntController("c2", 0);
    /// <summary>
    /// Starting skill levels come from GamePrefs: ground and air attack start at the unlock level,
    /// and the other four start at the lock level.
    /// </summary>
    IntController _groundAttackLevel = new IntController("c3", GamePrefs.SkillUnlockLevel);
    IntController _airAttackLevel = new IntController("c4", GamePrefs.SkillUnlockLevel);
    IntController _doubleJumpLevel = new IntController("c5", GamePrefs.SkillLockLevel);
    IntController _holdThrowLevel = new IntController("c6", GamePrefs.SkillLockLevel);
    IntController _specialSkillLevel = new IntController("c7", GamePrefs.SkillLockLevel);
    IntController _shootingAttackLevel = new IntController("c8", GamePrefs.SkillLockLevel);
    IntController _skillNotificationFlags = new IntController("e18", 0);
    IntController _skillUnlockNewFlags = new IntController("e19", 0);

    /// <summary>
    /// The equipped hat and shirt are given SyncLatest; the method group binds to the generic
    /// two-argument overload, not to the instance overload that takes a controller.
    /// </summary>
    IntController _currentHat = new IntController("c9", 0, SyncLatest);
    IntController _currentShirt = new IntController("c10", 0, SyncLatest);
    
    public int PlayerLevel
    {
        get { return _playerLevel.Value; }
        set { _playerLevel.Value = value; }
    }

    public int Star
    {
        get { return _star.Value; }
        set { _star.Value = value; }
    }
    
    public int GroundAttackLevel
    {
        get { return _groundAttackLevel.Value; }
        set { _groundAttackLevel.Value = value; }
    }
    
    public int AirAttackLevel
    {
        get { return _airAttackLevel.Value; }
        set { _airAttackLevel.Value = value; }
    }
    
    public int DoubleJumpLevel
    {
        get { return _doubleJumpLevel.Value; }
        set { _doubleJumpLevel.Value = value; }
    }
    
    public int HoldThrowLevel
    {
        get { return _holdThrowLevel.Value; }
        set { _holdThrowLevel.Value = value; }
    }
    
    public int SpecialSkillLevel
    {
        get { return _specialSkillLevel.Value; }
        set { _specialSkillLevel.Value = value; }
    }
    
    public int ShootingAttackLevel
    {
        get { return _shootingAttackLevel.Value; }
        set { _shootingAttackLevel.Value = value; }
    }
    
    public int SkillNotificationFlags
    {
        get { return _skillNotificationFlags.Value; }
        set { _skillNotificationFlags.Value = value; }
    }
    
    public int SkillUnlockNewFlags
    {
        get { return _skillUnlockNewFlags.Value; }
        set { _skillUnlockNewFlags.Value = value; }
    }

    public int CurrentHat
    {
        get { return _currentHat.Value; }
        set { _currentHat.Value = value; }
    }
    
    public int CurrentShirt
    {
        get { return _currentShirt.Value; }
        set { _currentShirt.Value = value; }
    }
    
    void AddPlayerControllers(List<PropertyController> controllers)
    {
        controllers.Add(_playerLevel,
            _star,
            _groundAttackLevel,
            _airAttackLevel,
            _doubleJumpLevel,
            _holdThrowLevel,
            _specialSkillLevel,
            _shootingAttackLevel,
            _skillNotificationFlags,
            _skillUnlockNewFlags,
            _currentHat,
            _currentShirt);
    }

    #endregion Player
    
    #region Audio
    BoolController _soundEnabled = new BoolController("g1", true, GameData.SyncLatest);
    BoolController _musicEnabled = new BoolController("g2", true, GameData.SyncLatest);

    public bool SoundEnabled
    {
        get { return _soundEnabled.Value; }
        set { _soundEnabled.Value = value; }
    }
    
    public bool MusicEnabled
    {
        get { return _musicEnabled.Value; }
        set { _musicEnabled.Value = value; }
    }

    void AddSettingsControllers(List<PropertyController> controllers)
    {
        // Sound and music are device settings; as LocalOnly they are left out of ReadCloud,
        // WriteCloud and SyncCloud.
        _soundEnabled.LocalOnly = true;
        _musicEnabled.LocalOnly = true;
        controllers.Add(_soundEnabled, _musicEnabled);
    }
    #endregion Audio

    #region Shop
    
    IntController _unlockShop = new IntController("e1", 0);

    IntController _totalBoosterMana = new IntController("e4", 0);
    IntController _totalBoosterShield = new IntController("e5", 0);
    IntController _totalBoosterDamage = new IntController("e6", 0);

    IntController _dailyRewardIndex = new IntController("e9", 0);
    DateTimeController _dailyRewardTime = new DateTimeController("e10");
    IntController _offerIndex = new IntController("e11", -1);
    DateTimeController _offerTime = new DateTimeController("e12");
    BoolController _offerBought = new BoolController("e13", false);
    /// <summary>
    /// Offer state is merged on its own by data version, outside the offer group below.
    /// </summary>
    IntController _offerState = new IntController("e131", -1, GameData.SyncLatest);

    BoolController _noVideoAdsChest = new BoolController("e14", false);
    BoolController _noEnforcedAds = new BoolController("e15", false);
    BoolController _doubleCoin = new BoolController("e16", false);
    BoolController _freeContinue = new BoolController("e17", false);
    
    public int UnlockShop
    {
        get { return _unlockShop.Value; }
        set { _unlockShop.Value = value; }
    }
    
    public int TotalBoosterMana
    {
        get { return _totalBoosterMana.Value; }
        set { _totalBoosterMana.Value = value; }
    }
    
    public int TotalBoosterShield
    {
        get { return _totalBoosterShield.Value; }
        set { _totalBoosterShield.Value = value; }
    }
    
    public int TotalBoosterDamage
    {
        get { return _totalBoosterDamage.Value; }
        set { _totalBoosterDamage.Value = value; }
    }


    /// <summary>
    /// Delegates to _hats, which exists only after the constructor has run AddShopControllers.
    /// </summary>
    public int GetHat(int index)
    {
        return _hats.GetValue(index);
    }
    
    public void SetHat(int index, int state)
    {
        _hats.SetValue(index, state);
    }
    
    public int GetShirt(int index)
    {
        return _shirts.GetValue(index);
    }
    
    public void SetShirt(int index, int state)
    {
        _shirts.SetValue(index, state);
    }

    public int DailyRewardIndex
    {
        get { return _dailyRewardIndex.Value; }
        set { _dailyRewardIndex.Value = value; }
    }
    
    public DateTime? DailyRewardTime
    {
        get { return _dailyRewardTime.Value; }
        set { _dailyRewardTime.Value = value; }
    }
    
    public int OfferIndex
    {
        get { return _offerIndex.Value; }
        set { _offerIndex.Value = value; }
    }
    
    public DateTime? OfferTime
    {
        get { return _offerTime.Value; }
        set { _offerTime.Value = value; }
    }
    
    public bool OfferBought
    {
        get { return _offerBought.Value; }
        set { _offerBought.Value = value; }
    }
    
    public int OfferState
    {
        get { return _offerState.Value; }
        set { _offerState.Value = value; }
    }
    
    public bool NoVideoAdsChest
    {
        get { return _noVideoAdsChest.Value; }
        set { _noVideoAdsChest.Value = value; }
    }
    
    public bool NoEnforcedAds
    {
        get { return _noEnforcedAds.Value; }
        set { _noEnforcedAds.Value = value; }
    }
    
    public bool DoubleCoin
    {
        get { return _doubleCoin.Value; }
        set { _doubleCoin.Value = value; }
    }
    
    public bool FreeContinue
    {
        get { return _freeContinue.Value; }
        set { _freeContinue.Value = value; }
    }

    void AddShopControllers(List<PropertyController> controllers)
    {
        int numCostume = Configs.NumCostume;
        // The costume arrays are sized from Configs.NumCostume when the constructor runs, and
        // every slot starts at GamePrefs.StateUnlocked; GetHat, SetHat, GetShirt and SetShirt
        // depend on these arrays existing.
        _hats = new IntArrayController("e7", numCostume, GamePrefs.StateUnlocked);
        _shirts = new IntArrayController("e8", numCostume, GamePrefs.StateUnlocked);
        
        // Daily reward index and time move as one unit: the instance SyncLatest pushes both when
        // local is newer, or pulls both and reports a change when the cloud is newer.
        var dailyReward = new CompositeController(_dailyRewardIndex, _dailyRewardTime);
        dailyReward.SyncFunc = () =>
        {
            return SyncLatest(dailyReward);
        };
        
        // The offer index, time and bought flag are grouped the same way, so all three always come
        // from one side.
        var offer = new CompositeController(_offerIndex, _offerTime, _offerBought);
        offer.SyncFunc = () =>
        {
            return SyncLatest(offer);
        };

        controllers.Add(_unlockShop,
             _totalBoosterMana,
             _totalBoosterShield,
             _totalBoosterDamage,
             _hats,
             _shirts,
             dailyReward,
             offer,
             _offerState,
             _noVideoAdsChest,
             _noEnforcedAds,
             _doubleCoin,
             _freeContinue);
    }
    
    #endregion Shop

    #region Zone

    /// <summary>
    /// Checkpoint text is merged by data version, so the newer side's string replaces the other.
    /// </summary>
    StringController _checkpointJson = new StringController("d2", string.Empty, GameData.SyncLatest);
    StageController _currentStage = new StageController("d3", 1);
    StageController _newUnlockStage = new StageController("d4", -1);
    BoolController _seenZoneUnlockNotify = new BoolController("d5", true);
    BoolController _manaUnlocked = new BoolController("d6", false);
    
    public int GetStar(int zone, int stage)
    {
        return _stars.GetValue(GetIndex(zone, stage));
    }
    
    public void SetStar(int zone, int stage, int star)
    {
        _stars.SetValue(GetIndex(zone, stage), star);
    }

    /// <summary>
    /// Maps a 1-based zone and stage to a 0-based slot in the star array. With MaxStage 10, zone 2
    /// stage 3 gives 1*10 + 2 = 12, and zone 1 stage 1 gives 0.
    /// </summary>
    int GetIndex(int zone, int stage)
    {
        return (zone - 1) * Configs.MaxStage + (stage - 1);
    }
    
    public string CheckpointJson
    {
        get { return _checkpointJson.Value; }
        set { _checkpointJson.Value = value; }
    }
    
    public int CurrentZone { get { return _currentStage.Zone; } }

    public int CurrentStage { get { return _currentStage.Stage; } }
    
    public void SetCurrentStage(int zone, int stage)
    {
        _currentStage.SetStage(zone, stage);
    }
    
    public int NewUnlockZone { get { return _newUnlockStage.Zone; } }

    public int NewUnlockStage { get { return _newUnlockStage.Stage; } }
    
    public void SetNewUnlockStage(int zone, int stage)
    {
        _newUnlockStage.SetStage(zone, stage);
    }
    
    public bool SeenZoneUnlockNotify
    {
        get { return _seenZoneUnlockNotify.Value; }
        set { _seenZoneUnlockNotify.Value = value; }
    }

    public bool ManaUnlocked
    {
        get { return _manaUnlocked.Value; }
        set { _manaUnlocked.Value = value; }
    }
    
    void AddZoneControllers(List<PropertyController> controllers)
    {
        // Star slots cover every zone times MaxStage; -1 marks a stage with no stars recorded yet.
        _stars = new IntArrayController("d1", Configs.ZoneCount * Configs.MaxStage, -1);
        // The current and newly unlocked stage, the unlock notice flag and the mana unlock stay on
        // this device.
        _currentStage.LocalOnly = true;
        _newUnlockStage.LocalOnly = true;
        _seenZoneUnlockNotify.LocalOnly = true;
        _manaUnlocked.LocalOnly = true;
        
        controllers.Add(_stars, _checkpointJson, _currentStage, _newUnlockStage, _seenZoneUnlockNotify, _manaUnlocked);
    }
    #endregion Zone
    
    public GameData()
    {
        var controllers = new List<PropertyController>();

        // The version counter goes first. The add order below is also the serialized order, and
        // the zone and shop steps create the star and costume arrays that the accessors use.
        controllers.Add(_dataVersion);
        AddCommonControllers(controllers);
        AddPlayerControllers(controllers);
        AddZoneControllers(controllers);
        AddShopControllers(controllers);
        AddMissionControllers(controllers);
        AddSettingsControllers(controllers);
        
        _propertyControllers = controllers.ToArray();
        _controllerCount = _propertyControllers.Length;
    }

    /// <summary>
    /// True when the local counter differs from the cloud value, in either direction.
    /// </summary>
    public bool DataVersionChanged { get { return _dataVersion.Value != _dataVersion.CloudValue; } }

    public bool Dirty
    {
        // Dirty is a static on PropertyController, so it is one flag shared by all controllers and
        // all GameData instances; DateTimeController sets it on each real value change.
        get { return PropertyController.Dirty; }
        set { PropertyController.Dirty = value; }
    }

    /// <summary>
    /// Resets every controller, LocalOnly ones included.
    /// </summary>
    public void SetDefault()
    {
        for (int i=0; i<_controllerCount; i+=1)
        {
            _propertyControllers[i].SetDefault();
        }
    }
    
    /// <summary>
    /// Pulls each controller not marked LocalOnly; nothing is compared or counted.
    /// </summary>
    public void ReadCloud()
    {
        for (int i=0; i<_controllerCount; i+=1)
        {
            PropertyController propertyController = _propertyControllers[i];
            if (!propertyController.LocalOnly)
            {
                propertyController.ReadCloud();
            }
        }
    }

    /// <summary>
    /// Pushes every non-local value unconditionally without raising the data version, then asks the
    /// cloud store to save and passes the callback on.
    /// </summary>
    public void WriteCloud(Action callback)
    {
        for (int i=0; i<_controllerCount; i+=1)
        {
            PropertyController propertyController = _propertyControllers[i];
            if (!propertyController.LocalOnly)
            {
                propertyController.WriteCloud();
            }
        }
        
        CloudHelper.Save(callback);
    }

    public void WriteCloudIfChanged(Action callback)
    {
        bool changed = false;
        // Every controller is visited even after a change is found, so all differences get
        // written.
        for (int i=0; i<_controllerCount; i++)
        {
            PropertyController propertyController = _propertyControllers[i];
            if (!propertyController.LocalOnly)
            {
                if (propertyController.WriteCloudIfChanged())
                {
                    changed = true;
                }
            }
        }
        
        // One bump per call, however many values changed: with version 7 and two changed values,
        // the cloud gets 8.
        if (changed)
        {
            _dataVersion.Value += 1;
            _dataVersion.WriteCloud();
        }
        
        // Save runs and the callback fires even when nothing changed.
        CloudHelper.Save(callback);
    }

    public void SyncCloud(Action<bool> callback)
    {
        // Versions are captured before any controller syncs, so all SyncLatest rules see the same
        // comparison and the bump at the end cannot affect it.
        LocalDataVersion = _dataVersion.Value;
        CloudDataVersion = _dataVersion.CloudValue;
        
        bool changed = false;
        for (int i=0; i<_controllerCount; i+=1)
        {
            PropertyController propertyController = _propertyControllers[i];
            if (!propertyController.LocalOnly)
            {
                if (propertyController.SyncCloud())
                {
                    changed = true;
                }
            }
        }

        // Any reported change raises the counter by one and writes it, marking the merged state as
        // a new version.
        if (changed)
        {
            _dataVersion.Value += 1;
            _dataVersion.WriteCloud();
        }
        
        // The callback receives the change result through the callback given to CloudHelper.Save.
        CloudHelper.Save(() => callback(changed));
    }
    
    public string Serialize()
    {
        // Output is a bracketed, comma-separated list opened by the game version entry; one
        // controller giving k:v produces [a1:<version>,k:v].
        var stringBuilder = new StringBuilder(string.Format("[{0}:{1}", gameVersionKey, _gameVersion));
        for (int i=0; i<_controllerCount; i+=1)
        {
            stringBuilder.Append("," + _propertyControllers[i].Serialize());
        }
        
        stringBuilder.Append("]");
        
        return stringBuilder.ToString();
    }
    
    /// <summary>
    /// Parses the text once into a shared key-value list, and each controller then reads its own
    /// keys from it.
    /// </summary>
    public void Deserialize(string json)
    {
        KeyValueList keyValues = json.GetKeyValues();
        for (int i=0; i<_controllerCount; i+=1)
        {
            _propertyControllers[i].Deserialize(keyValues);
        }
    }
    
    /// <summary>
    /// Group rule for composites: when local is newer or tied, the group is pushed to the cloud and
    /// no change is reported. When the cloud is newer, the group is pulled and true is returned
    /// because local values were replaced.
    /// </summary>
    bool SyncLatest(PropertyController propertyController)
    {
        if (LocalLatest)
        {
            propertyController.WriteCloud();
            return false;
        }
        else
        {
            propertyController.ReadCloud();
            return true;
        }
    }
}
