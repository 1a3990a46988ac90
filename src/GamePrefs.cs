/*
 * Gives static, named access to the fields of the GameData object that GameDataManager owns, so
 * the rest of the game reads and writes player data through one place. Init copies the reference
 * once. It must run after GameDataManager.Init: before that, any member that uses _data throws a
 * NullReferenceException, and a later GameDataManager.Init builds a new object that this class
 * does not see until Init runs again. Coin, Gem and PlayerLevel also broadcast their new value
 * through Messenger, while the other setters only store. The raw PlayerPrefs helpers at the end
 * bypass GameData altogether.
 */
using System;
using UnityEngine;

/// <summary>
/// Static access to the player's data, the GameData that GameDataManager holds, plus a few raw
/// PlayerPrefs values.
/// </summary>
public static class GamePrefs
{
    /// <summary>
    /// Costume states: every costume starts unlocked (buyable) and becomes purchased.
    /// </summary>
    public const int StateUnlocked = 0;
    /// <summary>
    /// Only StatePurchased is compared against by the ownership checks below; any other stored
    /// value counts as not owned.
    /// </summary>
    public const int StatePurchased = 1;

    /// <summary>
    /// Starting skill levels: ground and air attacks are usable from the start, the others at 0
    /// are locked.
    /// </summary>
    public const int SkillUnlockLevel = 1;
    public const int SkillLockLevel = 0;

    /// <summary>
    /// A shared reference, not a copy, since GameData is a class: writes through these properties
    /// change the same object GameDataManager serializes in SaveLocal.
    /// </summary>
    static GameData _data;

    public static void Init()
    {
        _data = GameDataManager.GameData;
        // Reading these properties for the log also means Init fails right here if GameDataManager
        // has not loaded the data yet.
        Debug.Log(string.Format("GamePrefs: FirstTime {0}, UnlockShop {1}, coin {2}, gem {3}, level {4}", FirstTime, UnlockShop, Coin, Gem, PlayerLevel));
    }

    #region Common
    public static bool FirstTime
    {
        get { return _data.FirstTime; }
        set { _data.FirstTime = value; }
    }

    public static int Coin
    {
        get { return _data.Coin; }
        set
        {
            _data.Coin = value;
            // Broadcast after the store, so a listener that reads GamePrefs.Coin sees the new
            // value; it fires on every set, even when the value is unchanged.
            Messenger.Broadcast<int>(EventID.CoinChanged, value);
        }
    }

    public static int Gem
    {
        get { return _data.Gem; }
        set
        {
            _data.Gem = value;
            // Same order as Coin: store first, then tell listeners.
            Messenger.Broadcast<int>(EventID.GemChanged, value);
        }
    }

    /// <summary>
    /// FreeGemSpawner raises this count and moves FreeGemSpawnTime as time passes; this property
    /// only stores the value.
    /// </summary>
    public static int FreeGem
    {
        get { return _data.FreeGem; }
        set { _data.FreeGem = value; }
    }

    public static DateTime? FreeGemSpawnTime
    {
        get { return _data.FreeGemSpawnTime; }
        set { _data.FreeGemSpawnTime = value; }
    }
    #endregion

    #region Player
    public static int PlayerLevel
    {
        get { return _data.PlayerLevel; }
        set
        {
            _data.PlayerLevel = value;
            // Listeners of PlayerLevelChanged get the new level as the int argument, the same way
            // as the coin and gem events.
            Messenger.Broadcast<int>(EventID.PlayerLevelChanged, value);
        }
    }

    public static int Star
    {
        get { return _data.Star; }
        set { _data.Star = value; }
    }

    public static int GroundAttackLevel
    {
        get { return _data.GroundAttackLevel; }
        set { _data.GroundAttackLevel = value; }
    }

    public static int AirAttackLevel
    {
        get { return _data.AirAttackLevel; }
        set { _data.AirAttackLevel = value; }
    }

    public static int DoubleJumpLevel
    {
        get { return _data.DoubleJumpLevel; }
        set { _data.DoubleJumpLevel = value; }
    }

    public static int HoldThrowLevel
    {
        get { return _data.HoldThrowLevel; }
        set { _data.HoldThrowLevel = value; }
    }

    public static int SpecialSkillLevel
    {
        get { return _data.SpecialSkillLevel; }
        set { _data.SpecialSkillLevel = value; }
    }

    public static int ShootingAttackLevel
    {
        get { return _data.ShootingAttackLevel; }
        set { _data.ShootingAttackLevel = value; }
    }

    /// <summary>
    /// A skill level shown by a preview; it is not saved.
    /// </summary>
    public static int PreviewSkillLevel { get; set; }

    public static int SkillNotificationFlags
    {
        get { return _data.SkillNotificationFlags; }
        set { _data.SkillNotificationFlags = value; }
    }

    public static int SkillUnlockNewFlags
    {
        get { return _data.SkillUnlockNewFlags; }
        set { _data.SkillUnlockNewFlags = value; }
    }

    public static int PlayerHatIndex
    {
        get { return _data.CurrentHat; }
        // The setter does not check IsHatOwned, so a caller has to check ownership before setting
        // an index.
        set { _data.CurrentHat = value; }
    }

    public static int PlayerShirtIndex
    {
        get { return _data.CurrentShirt; }
        set { _data.CurrentShirt = value; }
    }
    #endregion

    #region Costume
    /// <summary>
    /// The default costume (index 0) is always owned.
    /// </summary>
    public static bool IsHatOwned(int index)
    {
        // The default index counts as owned whatever GetHat returns for it; every other index
        // needs StatePurchased stored.
        return index == (int)CostumeType.Default || _data.GetHat(index) == StatePurchased;
    }

    public static bool IsShirtOwned(int index)
    {
        return index == (int)CostumeType.Default || _data.GetShirt(index) == StatePurchased;
    }

    public static bool IsComboOwned(int index)
    {
        // A combo shares one index between hat and shirt and counts as owned only when both parts
        // at that index are owned.
        return IsHatOwned(index) && IsShirtOwned(index);
    }

    public static void PurchaseHat(int index)
    {
        // Only the state is recorded; no coin or gem is taken here.
        _data.SetHat(index, StatePurchased);
    }

    public static void PurchaseShirt(int index)
    {
        _data.SetShirt(index, StatePurchased);
    }
    #endregion

    #region Shop
    public static int UnlockShop
    {
        get { return _data.UnlockShop; }
        set { _data.UnlockShop = value; }
    }

    public static int GetTotalBooster(Booster type)
    {
        switch (type)
        {
            case Booster.Damage:
                return _data.TotalBoosterDamage;
            case Booster.Shield:
                return _data.TotalBoosterShield;
            case Booster.Mana:
                return _data.TotalBoosterMana;
        }
        // Any other Booster value falls through the switch and reads as 0.
        return 0;
    }

    /// <summary>
    /// Adds to the owned count of one booster; a negative count uses some up.
    /// </summary>
    public static void AddTotalBooster(Booster type, int count)
    {
        // Using one damage booster is AddTotalBooster(Booster.Damage, -1): a total of 3 becomes 2.
        // Any Booster value not listed is ignored and nothing is stored for it.
        switch (type)
        {
            case Booster.Damage:
                _data.TotalBoosterDamage += count;
                break;
            case Booster.Shield:
                _data.TotalBoosterShield += count;
                break;
            case Booster.Mana:
                _data.TotalBoosterMana += count;
                break;
        }
    }

    /// <summary>
    /// -1 when no daily reward is waiting.
    /// </summary>
    public static int CurrentDailyRewardIndex
    {
        get { return _data.DailyRewardIndex; }
        set { _data.DailyRewardIndex = value; }
    }

    public static DateTime? DailyRewardTime
    {
        get { return _data.DailyRewardTime; }
        set { _data.DailyRewardTime = value; }
    }

    public static int OfferIndex
    {
        get { return _data.OfferIndex; }
        set { _data.OfferIndex = value; }
    }

    public static DateTime? OfferTime
    {
        get { return _data.OfferTime; }
        set { _data.OfferTime = value; }
    }

    /// <summary>
    /// -1 new, 0 seen, 1 bought.
    /// </summary>
    public static int OfferState
    {
        get { return _data.OfferState; }
        set { _data.OfferState = value; }
    }

    public static bool NoVideoAdsChest
    {
        get { return _data.NoVideoAdsChest; }
        set { _data.NoVideoAdsChest = value; }
    }

    public static bool NoEnforcedAds
    {
        get { return _data.NoEnforcedAds; }
        set { _data.NoEnforcedAds = value; }
    }

    public static bool DoubleCoin
    {
        get { return _data.DoubleCoin; }
        set { _data.DoubleCoin = value; }
    }

    public static bool FreeContinue
    {
        get { return _data.FreeContinue; }
        set { _data.FreeContinue = value; }
    }
    #endregion

    #region Mission
    public static string MissionJson
    {
        get { return _data.MissionJson; }
        set { _data.MissionJson = value; }
    }

    public static int MissionMaxLevel
    {
        get { return _data.MissionMaxLevel; }
        set { _data.MissionMaxLevel = value; }
    }

    public static string MissionSelectedIndices
    {
        get { return _data.MissionSelectedIndices; }
        set { _data.MissionSelectedIndices = value; }
    }

    public static int MissionStartNextIndex
    {
        get { return _data.MissionStartNextIndex; }
        set { _data.MissionStartNextIndex = value; }
    }

    public static int MissionChestId
    {
        get { return _data.MissionChestId; }
        set { _data.MissionChestId = value; }
    }

    public static int MissionChestCount
    {
        get { return _data.MissionChestCount; }
        set { _data.MissionChestCount = value; }
    }

    public static int MissionChestKey
    {
        get { return _data.MissionChestKey; }
        set { _data.MissionChestKey = value; }
    }

    public static DateTime? MissionChestUnlockTime
    {
        get { return _data.MissionChestUnlockTime; }
        set { _data.MissionChestUnlockTime = value; }
    }

    public static bool RatedGame
    {
        get { return _data.RatedGame; }
        set { _data.RatedGame = value; }
    }

    public static bool LikedFacebook
    {
        get { return _data.LikedFacebook; }
        set { _data.LikedFacebook = value; }
    }
    #endregion

    #region Zone
    /// <summary>
    /// -1 for a locked stage, otherwise its StarFlag bits.
    /// </summary>
    public static int GetStar(int zone, int stage)
    {
        return _data.GetStar(zone, stage);
    }

    public static void SetStar(int zone, int stage, int star)
    {
        _data.SetStar(zone, stage, star);
    }

    public static string CheckpointJson
    {
        get { return _data.CheckpointJson; }
        set { _data.CheckpointJson = value; }
    }

    public static int CurrentZone
    {
        get { return _data.CurrentZone; }
    }

    public static int CurrentStage
    {
        get { return _data.CurrentStage; }
    }

    public static void SetCurrentStage(int zone, int stage)
    {
        // Zone and stage are set in one call, and CurrentZone and CurrentStage have no setters, so
        // the pair is only ever changed together.
        _data.SetCurrentStage(zone, stage);
    }

    public static int NewUnlockZone
    {
        get { return _data.NewUnlockZone; }
    }

    public static int NewUnlockStage
    {
        get { return _data.NewUnlockStage; }
    }

    /// <summary>
    /// -1, -1 clears the stage waiting for its unlock animation.
    /// </summary>
    public static void SetNewUnlockStage(int zone, int stage)
    {
        // Same pairing as SetCurrentStage, since NewUnlockZone and NewUnlockStage are read-only.
        _data.SetNewUnlockStage(zone, stage);
    }

    public static bool SeenZoneUnlockNotify
    {
        get { return _data.SeenZoneUnlockNotify; }
        set { _data.SeenZoneUnlockNotify = value; }
    }

    public static bool ManaUnlocked
    {
        get { return _data.ManaUnlocked; }
        set { _data.ManaUnlocked = value; }
    }
    #endregion

    #region Settings
    public static bool SoundEnabled
    {
        get { return _data.SoundEnabled; }
        set { _data.SoundEnabled = value; }
    }

    public static bool MusicEnabled
    {
        get { return _data.MusicEnabled; }
        set { _data.MusicEnabled = value; }
    }
    #endregion

    #region Raw PlayerPrefs
    public static int GetInt(string key, int defaultValue)
    {
        // These helpers read and write PlayerPrefs directly under the caller's key, outside the
        // GameData object that GameDataManager serializes under its own key.
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        // Like the other setters here, this does not call PlayerPrefs.Save, so the value reaches
        // disk at the next Save, such as the one in GameDataManager.SaveLocal.
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static DateTime? GetDateTime(string key)
    {
        // A missing key and a stored empty string both read as null, so a cleared date and one
        // never set look the same.
        string text = PlayerPrefs.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        // Strings are expected in the form SetDateTime writes with ToSaveString.
        return text.ToDateTime();
    }

    public static void SetDateTime(string key, DateTime value)
    {
        PlayerPrefs.SetString(key, value.ToSaveString());
    }
    #endregion
}
