/*
 * Holds the sprite and colour references the UI reads from this singleton asset. Its lookup
 * methods turn booster and control enums, 1-based zone numbers, offer multiples and pack values
 * into array entries. Pack icons are picked by walking the coin, gem or star pack lists of
 * ShopConfig.
 */
using UnityEngine;

/// <summary>
/// Icons, frames and colours of the UI, set in the asset.
/// </summary>
public class SpriteFactory : SingletonScriptableObject<SpriteFactory>
{
    [SerializeField] private Sprite _iconCoin;
    [SerializeField] private Sprite _iconGem;
    [SerializeField] private Sprite _iconRandom;
    [SerializeField] private Sprite _iconTick;
    [SerializeField] private Sprite _iconNotificationLow;
    [SerializeField] private Sprite _iconNotificationNormal;
    /// <summary>
    /// The size given here is only the starting length in a new asset; the serialized asset decides
    /// the real entries. IconBooster indexes it by the booster's numeric value.
    /// </summary>
    [SerializeField] private Sprite[] _iconBoosters = new Sprite[BoosterHelper.NumBooster];
    /// <summary>
    /// Indexed by zone - 1, so zone 1 reads element 0; the same holds for the zone icons and zone
    /// offer backgrounds.
    /// </summary>
    [SerializeField] private Sprite[] _iconBosses = new Sprite[Configs.ZoneCount];
    [SerializeField] private Sprite[] _zoneIcons = new Sprite[Configs.ZoneCount];

    [Header("Frames (index = level - 1)")]
    [SerializeField] private Sprite _frameLocked;
    [SerializeField] private Sprite _frameMaxed;
    [SerializeField] private Sprite[] _frames = new Sprite[Configs.GroundAttackMaxLevel];
    [SerializeField] private Sprite _levelKnobFull;
    [SerializeField] private Sprite _levelKnobEmpty;
    [SerializeField] private Sprite _levelKnobNew;

    [Header("Stage selection")]
    [SerializeField] private Sprite _stageButtonNormal;
    [SerializeField] private Sprite _stageButtonLocked;
    [SerializeField] private Color _stageNormalColor = Color.white;
    [SerializeField] private Color _stageLockedColor = Color.white;

    [Header("Offers")]
    [SerializeField] private Sprite _offerBGNormal;
    [SerializeField] private Sprite _offerBGMultiple;
    [SerializeField] private Sprite[] _offerBGZones = new Sprite[Configs.ZoneCount];
    /// <summary>
    /// Indexed by the multiple itself, not multiple - 1, so element 0 is never returned.
    /// </summary>
    [SerializeField] private Sprite[] _offerMultipleIcons = new Sprite[0];

    [Header("Controls (index = ControlButtonType)")]
    [SerializeField] private Sprite[] _controlButtons = new Sprite[System.Enum.GetValues(typeof(ControlButtonType)).Length];
    [SerializeField] private Sprite _attackControlIcon;
    [SerializeField] private Sprite _shootingControlIcon;

    public Sprite IconCoin { get { return _iconCoin; } }
    public Sprite IconGem { get { return _iconGem; } }
    public Sprite IconRandom { get { return _iconRandom; } }
    public Sprite IconTick { get { return _iconTick; } }
    public Sprite IconNotificationLow { get { return _iconNotificationLow; } }
    public Sprite IconNotificationNormal { get { return _iconNotificationNormal; } }
    public Sprite FrameLocked { get { return _frameLocked; } }
    public Sprite FrameMaxed { get { return _frameMaxed; } }
    public Sprite[] Frames { get { return _frames; } }
    public Sprite LevelKnobFull { get { return _levelKnobFull; } }
    public Sprite LevelKnobEmpty { get { return _levelKnobEmpty; } }
    public Sprite LevelKnobNew { get { return _levelKnobNew; } }
    public Sprite StageButtonNormal { get { return _stageButtonNormal; } }
    public Sprite StageButtonLocked { get { return _stageButtonLocked; } }
    public Color StageNormalColor { get { return _stageNormalColor; } }
    public Color StageLockedColor { get { return _stageLockedColor; } }
    public Sprite AttackControlIcon { get { return _attackControlIcon; } }
    public Sprite ShootingControlIcon { get { return _shootingControlIcon; } }

    public Sprite IconBooster(Booster booster)
    {
        return _iconBoosters[(int)booster];
    }

    public Sprite IconBoss(int zone)
    {
        // A zone of 0 or above the array length throws an out-of-range exception rather than
        // returning null.
        return _iconBosses[zone - 1];
    }

    public Sprite ZoneIcon(int zone)
    {
        return _zoneIcons[zone - 1];
    }

    public Sprite OfferBGZones(int zone)
    {
        return _offerBGZones[zone - 1];
    }

    /// <summary>
    /// Offers with a multiple ("x2") get their own background.
    /// </summary>
    public Sprite OfferBGNormal(int multiple)
    {
        // Any multiple of 0 or below gives the normal background.
        return multiple > 0 ? _offerBGMultiple : _offerBGNormal;
    }

    /// <summary>
    /// The badge of a multiple, indexed by its value; null when there is none (0 or no icon).
    /// </summary>
    public Sprite OfferMultipleIcon(int multiple)
    {
        // With three icons, a multiple of 2 reads element 2, while 3 or more gives null.
        return multiple > 0 && multiple < _offerMultipleIcons.Length ? _offerMultipleIcons[multiple] : null;
    }

    public Sprite GetControlButton(ControlButtonType type)
    {
        return _controlButtons[(int)type];
    }

    public Sprite GetCoinPackIcon(int value)
    {
        // The coin, gem and star lookups differ only in which MiscConfig pack list they pass to
        // GetPackIcon.
        return GetPackIcon(SingletonScriptableObject<ShopConfig>.Instance.MiscConfig.CoinPacks, value);
    }

    public Sprite GetGemPackIcon(int value)
    {
        return GetPackIcon(SingletonScriptableObject<ShopConfig>.Instance.MiscConfig.GemPacks, value);
    }

    public Sprite GetStarPackIcon(int value)
    {
        return GetPackIcon(SingletonScriptableObject<ShopConfig>.Instance.MiscConfig.StarPacks, value);
    }

    /// <summary>
    /// The icon of the largest pack not above the value (the packs are sorted by value), or of the
    /// first pack for smaller values.
    /// </summary>
    static Sprite GetPackIcon(ShopProduct[] packs, int value)
    {
        // Starting from the first pack gives values below every pack an icon; an empty pack list
        // throws here.
        Sprite icon = packs[0].Icon;
        // The loop stops at the first pack above the value, so it relies on the ascending order:
        // with packs of 100, 500 and 1000 and a value of 700, the 500 pack's icon is kept and the
        // loop ends at 1000.
        for (int i = 1; i < packs.Length && packs[i].Value <= value; i++)
        {
            icon = packs[i].Icon;
        }

        return icon;
    }
}
