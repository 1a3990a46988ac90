/*
 * A shop side panel that shows details for the focused item in one of three sections: a costume
 * stat comparison, skill stats with a row of level knobs, or a title and text block for boosters
 * and currency packs. Each section is rebuilt by hiding and detaching its old rows and then taking
 * new ShopInspectorStats rows from a shared pool. Values are read live from the singleton configs
 * and GamePrefs, not cached. When focus is lost or the shop tab changes, the panel falls back to
 * the character view built from the equipped costume.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopInspector : MonoBehaviour
{
    [SerializeField, Header("Costume")]
    private Transform _costumeRoot;

    [SerializeField, Header("Skill")]
    private Transform _skillRoot;

    [SerializeField]
    private Transform _skillStatsRoot;

    [SerializeField]
    private Transform _skillLevelKnobRoot;

    [SerializeField]
    private UnityEngine.UI.Text _txtSkillLevel;

    /// <summary>
    /// Pool of stat-row prefabs shared by the costume, skill and misc sections; rows are taken from
    /// it relative to the section root they belong under.
    /// </summary>
    private BasePool _inspectorStatsPool;

    private ShopCostumeConfig _costumeConfig
    {
        get { return SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig; }
    }

    public void InspectCostumeHat(int comboID)
    {
        InspectCostume();
        var newCostume = _costumeConfig.GetCombo(comboID).HatBonusData;
        var oldCostume = _costumeConfig.GetCombo(GamePrefs.PlayerShirtIndex).ShirtBonusData;
        ConstructCostumeStats(new[] { oldCostume }, new[] { newCostume });
    }

    public void InspectCostumeShirt(int comboID)
    {
        InspectCostume();
        var oldCostume = _costumeConfig.GetCombo(GamePrefs.PlayerHatIndex).HatBonusData;
        var newCostume = _costumeConfig.GetCombo(comboID).ShirtBonusData;
        ConstructCostumeStats(new[] { oldCostume }, new[] { newCostume });
    }

    /// <summary>
    /// Both parts of the combo are passed as the new bonus, so each row's change adds up the hat
    /// bonus and the shirt bonus.
    /// </summary>
    public void InspectCostumeCombo(int comboID)
    {
        InspectCostume();
        var newHatCostume = _costumeConfig.GetCombo(comboID).HatBonusData;
        var newShirtCostume = _costumeConfig.GetCombo(comboID).ShirtBonusData;
        var oldHatCostume = _costumeConfig.GetCombo(0).ShirtBonusData;
        var oldShirtCostume = _costumeConfig.GetCombo(0).HatBonusData;
        ConstructCostumeStats(new[] { oldHatCostume, oldShirtCostume }, new[] { newHatCostume, newShirtCostume });
    }

    /// <summary>
    /// Passing null as the new bonus gives every row only the equipped totals, with its change
    /// taken from an all-zero BonusInfo.
    /// </summary>
    public void InspectCostumeNone()
    {
        InspectCostume();
        var equippedHat = _costumeConfig.GetCombo(GamePrefs.PlayerHatIndex).HatBonusData;
        var equippedShirt = _costumeConfig.GetCombo(GamePrefs.PlayerShirtIndex).ShirtBonusData;
        ConstructCostumeStats(new[] { equippedHat, equippedShirt }, null);
    }

    /// <summary>
    /// Only records the state; the caller then rebuilds the rows.
    /// </summary>
    private void InspectCostume()
    {
        _currentState = State.Costume;
    }

    /// <summary>
    /// Rows are built in a fixed order: HP, Mana, Damage, Critical, then GunDamage and Ammo. Each
    /// row's value comes from baseBonus applied to the player's stat at the current level, and its
    /// change comes from plusBonus applied to the same stat.
    /// </summary>
    private void ConstructCostumeStats(CostumeBonusData[] baseBonus, CostumeBonusData[] plusBonus)
    {
        _costumeRoot.gameObject.SetActive(true);
        // Old rows are hidden and unparented first, so the rows taken from the pool below are the
        // only visible children and appear in creation order.
        _costumeRoot.SetActiveChildren(false);
        _costumeRoot.DetachChildren();

        var data = SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(GamePrefs.PlayerLevel);

        CreateCostumeInspector(data.Hp, ShopInspectorStatsType.HP, baseBonus, plusBonus);

        CreateCostumeInspector(data.Mana, ShopInspectorStatsType.Mana, baseBonus, plusBonus);

        CreateCostumeInspector(data.Damage, ShopInspectorStatsType.Damage, baseBonus, plusBonus);

        // Critical uses the last entry of the ground attack data at the saved ground attack level,
        // with its damage computed from the level's base damage.
        var critical = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetGroundAttackData(GamePrefs.GroundAttackLevel);

        CreateCostumeInspector(critical[critical.Length - 1].GetDamage(data.Damage), ShopInspectorStatsType.Critical, baseBonus, plusBonus);

        var gunData = SingletonScriptableObject<PlayerConfig>.Instance.GetGunData(GamePrefs.ShootingAttackLevel);
        // With no gun data at the saved shooting level, both gun rows are shown locked, flagged
        // when the new costume would add that bonus; plusBonus is checked for null before
        // IsHaveBonus is called.
        if (gunData != null)
        {
            CreateCostumeInspector(gunData.NormalBullet.Damage, ShopInspectorStatsType.GunDamage, baseBonus, plusBonus);
            CreateCostumeInspector(gunData.Ammo, ShopInspectorStatsType.Ammo, baseBonus, plusBonus);
        }
        else
        {
            GetInspectorStats(_costumeRoot).ConstructLock(ShopInspectorStatsType.GunDamage,
                plusBonus != null ? IsHaveBonus(plusBonus, ShopInspectorStatsType.GunDamage) : false);
            GetInspectorStats(_costumeRoot).ConstructLock(ShopInspectorStatsType.Ammo,
                plusBonus != null ? IsHaveBonus(plusBonus, ShopInspectorStatsType.Ammo) : false);
        }
    }

    private void CreateCostumeInspector(int baseStats, ShopInspectorStatsType type,
        CostumeBonusData[] baseBonus, CostumeBonusData[] plusBonus)
    {
        // FinalBonus and Delta come from two separate BonusInfo sums that both start from
        // baseStats.
        GetInspectorStats(_costumeRoot).Construct(type, GetBonusInfo(baseStats, baseBonus, type).FinalBonus, GetBonusInfo(baseStats, plusBonus, type).Delta);
    }

    private BonusInfo GetBonusInfo(int baseStats, CostumeBonusData[] bonusDatas, ShopInspectorStatsType type)
    {
        // A null array yields an all-zero BonusInfo, which is how InspectCostumeNone gets rows
        // without a change.
        if (bonusDatas == null) return new BonusInfo(0, 0, 0);
        // Each costume entry adds its bonus for the requested stat in array order on top of
        // baseStats; a type outside the six cases adds nothing.
        var ret = new BonusInfo(baseStats, 0, 0);
        for (int i = 0; i < bonusDatas.Length; i++)
        {
            switch (type)
            {
                case ShopInspectorStatsType.Ammo:
                    ret.AddBonus(bonusDatas[i].Ammo);
                    break;
                case ShopInspectorStatsType.Critical:
                    ret.AddBonus(bonusDatas[i].Critical);
                    break;
                case ShopInspectorStatsType.Damage:
                    ret.AddBonus(bonusDatas[i].Damage);
                    break;
                case ShopInspectorStatsType.GunDamage:
                    ret.AddBonus(bonusDatas[i].GunDamage);
                    break;
                case ShopInspectorStatsType.HP:
                    ret.AddBonus(bonusDatas[i].HP);
                    break;
                case ShopInspectorStatsType.Mana:
                    ret.AddBonus(bonusDatas[i].Mana);
                    break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns true at the first entry whose bonus for the type reports IsHaveBonus; an empty array
    /// returns false.
    /// </summary>
    private bool IsHaveBonus(CostumeBonusData[] bonusDatas, ShopInspectorStatsType type)
    {
        // Any entry with a bonus of the type counts.
        for (int i = 0; i < bonusDatas.Length; i++)
        {
            switch (type)
            {
                case ShopInspectorStatsType.Ammo:
                    if (bonusDatas[i].Ammo.IsHaveBonus) return true;
                    break;
                case ShopInspectorStatsType.Critical:
                    if (bonusDatas[i].Critical.IsHaveBonus) return true;
                    break;
                case ShopInspectorStatsType.Damage:
                    if (bonusDatas[i].Damage.IsHaveBonus) return true;
                    break;
                case ShopInspectorStatsType.GunDamage:
                    if (bonusDatas[i].GunDamage.IsHaveBonus) return true;
                    break;
                case ShopInspectorStatsType.HP:
                    if (bonusDatas[i].HP.IsHaveBonus) return true;
                    break;
                case ShopInspectorStatsType.Mana:
                    if (bonusDatas[i].Mana.IsHaveBonus) return true;
                    break;
            }
        }
        return false;
    }

    private void Awake()
    {
        // Both pools must exist before InspectCharacterInfo runs, since it builds costume rows
        // straight away.
        _inspectorStatsPool = new BasePool(SingletonScriptableObject<PrefabFactory>.Instance.ShopInspectorStats, 0);
        InitSkillLevel();
        InspectCharacterInfo();
    }

    private void Start()
    {
        // Subscribing in Start, after Awake, lets the panel react to tab switches and focus
        // changes from then on.
        SimpleSingleton<ShopManager>.Instance.OnSwitchTab += OnSwitchTab;
        SimpleSingleton<ShopManager>.Instance.OnFocusItem += OnFocusItem;
    }

    /// <summary>
    /// Losing focus returns the panel to the character view; gaining focus does nothing here.
    /// </summary>
    private void OnFocusItem(bool isFocus)
    {
        if (isFocus == false && _currentState != State.Character)
        {
            InspectCharacterInfo();
        }
    }

    /// <summary>
    /// The tab argument is not read; any switch resets the panel unless the state is already
    /// Character.
    /// </summary>
    private void OnSwitchTab(ShopManager.Tab tab)
    {
        if (_currentState != State.Character)
        {
            InspectCharacterInfo();
        }
    }

    /// <summary>
    /// Hides all sections, then builds the equipped-costume rows as the default character view.
    /// </summary>
    private void InspectCharacterInfo()
    {
        _currentState = State.Character;
        ClearInspector();
        InspectCostumeNone();
    }

    [SerializeField, Header("Misc")]
    private Transform _miscRoot;

    [SerializeField]
    private Transform _miscStatsRoot;

    [SerializeField]
    private UnityEngine.UI.Text _txtMiscTitle;

    [SerializeField]
    private UnityEngine.UI.Text _txtMiscContent;

    /// <summary>
    /// Records which section was last built; the event handlers read it to skip a reset.
    /// </summary>
    enum State
    {
        None,
        Character,
        Costume,
        Misc,
        Skill
    }

    private State _currentState = State.None;

    /// <summary>
    /// Only the roots are hidden; the rows under them stay until the next build of their section
    /// detaches them.
    /// </summary>
    private void ClearInspector()
    {
        _costumeRoot.gameObject.SetActive(false);
        _skillRoot.gameObject.SetActive(false);
        _miscRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Takes an object from the pool relative to root and returns its ShopInspectorStats component,
    /// so the pooled prefab must carry one.
    /// </summary>
    private ShopInspectorStats GetInspectorStats(Transform root)
    {
        return _inspectorStatsPool.GetObjectRelative(root).GetComponent<ShopInspectorStats>();
    }

    /// <summary>
    /// Shared setup for every misc inspect: hide the other sections, clear old stat rows and mark
    /// the state Misc.
    /// </summary>
    private void InitInspectMisc()
    {
        ClearInspector();
        _miscRoot.gameObject.SetActive(true);
        _miscStatsRoot.SetActiveChildren(false);
        _miscStatsRoot.DetachChildren();
        _currentState = State.Misc;
    }

    /// <summary>
    /// Only the damage booster adds a stat row: the base critical from PCInfo plus the booster's
    /// flat and percent bonus gives the change shown both in the row and in the text. A Booster
    /// value outside the three cases leaves title and content empty.
    /// </summary>
    public void InspectBooster(Booster type)
    {
        InitInspectMisc();
        string title = string.Empty;
        string content = string.Empty;

        switch (type)
        {
            case Booster.Damage:
                title = "Damage Booster";

                var newCrit = SingletonScriptableObject<BoosterConfig>.Instance.DamageCritical;
                var info = new BonusInfo(PCInfo.CriticalInfo.Base, newCrit.Bonus, newCrit.BonusPercent);

                GetInspectorStats(_miscStatsRoot).Construct(ShopInspectorStatsType.Critical, PCInfo.CriticalInfo.Base, info.Delta);

                content = string.Format(Configs.TextBoosterDamageInspectorFormat, info.Delta);
                break;
            case Booster.Mana:
                title = "Mana Booster";

                content = string.Format(Configs.TextBoosterManaInspectorFormat,
                    SingletonScriptableObject<BoosterConfig>.Instance.ManaAmount);
                break;
            case Booster.Shield:
                title = "Shield Booster";

                content = string.Format(Configs.TextBoosterShieldInspectorFormat,
                    SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount);
                break;
        }
        _txtMiscContent.text = content;
        _txtMiscTitle.text = title;
    }

    public void InspectGemPack(ShopProduct gemPack)
    {
        InitInspectMisc();
        _txtMiscTitle.text = gemPack.Name;
        _txtMiscContent.text = string.Format(Configs.TextGemPackInspectorFormat, gemPack.Value);
    }

    public void InspectCoinPack(ShopProduct coinPack)
    {
        InitInspectMisc();
        _txtMiscTitle.text = coinPack.Name;
        _txtMiscContent.text = string.Format(Configs.TextCoinPackInspectorFormat, coinPack.Value);
    }

    public void InspectStarPack(ShopProduct starPack)
    {
        InitInspectMisc();
        _txtMiscTitle.text = starPack.Name;
        // A pack of exactly one star uses the singular text with no number; any other value,
        // including zero, uses the plural format.
        if(starPack.Value == 1)
        {
            _txtMiscContent.text = Configs.TextStarPackInspectorSingular;
        }
        else
        {
            _txtMiscContent.text = string.Format(Configs.TextStarPackInspectorPluralFormat, starPack.Value);
        }
    }

    public void InspectMisc(string title, string content)
    {
        InitInspectMisc();
        _txtMiscTitle.text = title;
        _txtMiscContent.text = content;
    }

    /// <summary>
    /// Combo counts shown for special skill levels, read at level minus one and clamped to the
    /// array.
    /// </summary>
    public static int[] SpecialSkillCombo = new[] { 1, 2, 3, 4, 1 };

    private static readonly string LevelFormat = "LEVEL {0}";
    private static readonly string LevelLockedFormat = "REQ LEVEL {0}";
    private static readonly string LevelUnlocked = "UNLOCKED";

    public void InspectSkill(SkillType skill, int level, bool previewNextLevel = true)
    {
        // Negative levels are shown as level 0.
        if (level < 0) level = 0;

        ClearInspector();
        _skillRoot.gameObject.SetActive(true);
        _skillStatsRoot.SetActiveChildren(false);
        _skillStatsRoot.DetachChildren();

        // The level text and knob row are set before the stat rows, with the unlock level read
        // from the skill config.
        SetSkillLevel(level, skill.GetMaxLevel(), SingletonScriptableObject<ShopConfig>.Instance.SkillConfig.GetSkillData(skill).UnlockLevel, previewNextLevel);

        switch (skill)
        {
            case SkillType.GroundAttack:
                InspectGroundAttack(level, previewNextLevel);
                break;
            case SkillType.AirAttack:
                InspectAirAttack(level, previewNextLevel);
                break;
            case SkillType.SpecialSkill:
                InspectSpecialSkill(level, previewNextLevel);
                break;
            case SkillType.HoldThrow:
                InspectHoldThrow(level, previewNextLevel);
                break;
            case SkillType.Shooting:
                InspectShooting(level, previewNextLevel);
                break;
            case SkillType.DoubleJump:
                InspectDoubleJump(level, previewNextLevel);
                break;
        }

        _currentState = State.Skill;
    }

    private void InspectGroundAttack(int groundLevel, bool previewNextLevel)
    {
        // Next-level values are read even when not previewed. Normal damage depends only on player
        // level, so its preview change is fixed at 0. Critical is the player's damage times the
        // last entry's DamageFactor, truncated: 100 damage with factor 1.5 gives 150, and a
        // next-level factor of 1.8 gives a change of 30.
        var playerLevel = SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(
            GamePrefs.PlayerLevel);
        var maxHit = Configs.GetGroundAttackMaxHit(groundLevel);
        var maxHitNextLevel = Configs.GetGroundAttackMaxHit(groundLevel + 1);

        var normalDmg = playerLevel.Damage;

        var critical = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetGroundAttackData(groundLevel);
        var criticalNextLevel = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetGroundAttackData(groundLevel + 1);
        var critical1 = (int)(playerLevel.Damage * critical[critical.Length - 1].DamageFactor);
        var critical2 = (int)(playerLevel.Damage * criticalNextLevel[criticalNextLevel.Length - 1].DamageFactor);

        if (previewNextLevel)
        {
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDmg, 0);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Critical, (int)(playerLevel.Damage * critical[critical.Length - 1].DamageFactor), critical2 - critical1);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, maxHit, maxHitNextLevel - maxHit);
        }
        else
        {
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDmg);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Critical, (int)(playerLevel.Damage * critical[critical.Length - 1].DamageFactor));
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, maxHit);
        }
    }

    /// <summary>
    /// The first entry of the air attack data gives normal damage, the last gives critical, and the
    /// array length is the combo count; with 3 entries now and 4 next, the combo row shows 3 with a
    /// change of 1.
    /// </summary>
    private void InspectAirAttack(int airLevel, bool previewNextLevel)
    {
        var playerLevel = SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(
            GamePrefs.PlayerLevel);
        var normalDamage = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetAirAttackData(airLevel);
        var normalDamageNextLevel = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetAirAttackData(airLevel + 1);
        var normalDamage1 = (int)(playerLevel.Damage * normalDamage[0].DamageFactor);
        var normalDamage2 = (int)(playerLevel.Damage * normalDamageNextLevel[0].DamageFactor);
        var critical = (int)(playerLevel.Damage * normalDamage[normalDamage.Length - 1].DamageFactor);
        var criticalNextLevel = (int)(playerLevel.Damage * normalDamageNextLevel[normalDamageNextLevel.Length - 1].DamageFactor);

        if (previewNextLevel)
        {
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDamage1, normalDamage2 - normalDamage1);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Critical, critical, criticalNextLevel - critical);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, normalDamage.Length, normalDamageNextLevel.Length - normalDamage.Length);
        }
        else
        {
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDamage1);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Critical, critical);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, normalDamage.Length);
        }
    }

    private void InspectSpecialSkill(int specialLevel, bool previewNextLevel)
    {
        var normalDamage = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDamage(PlayerBulletType.SpecialSkill, specialLevel);
        var normalDamageNextLevel = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDamage(PlayerBulletType.SpecialSkill, specialLevel + 1);

        // The damage row shows a next-level change whatever previewNextLevel says.
        GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDamage, normalDamageNextLevel - normalDamage);

        // Level 0 shows a combo of 0 with SpecialSkillCombo[0], which is 1, as the next value.
        // Higher levels index by level minus one: level 3 gives 3 now and 4 next, while level 4
        // gives 4 now and 1 next, which fails the check below and shows Clear.
        var critical = specialLevel <= 0 ? 0 : SpecialSkillCombo[Mathf.Clamp(specialLevel - 1, 0, SpecialSkillCombo.Length - 1)];
        var criticalNextLevel = specialLevel <= 0 ? SpecialSkillCombo[0] :
            SpecialSkillCombo[Mathf.Clamp(specialLevel, 0, SpecialSkillCombo.Length - 1)];

        if (previewNextLevel)
        {
            // IsMaxLevel is asked of the skill type itself rather than computed from specialLevel.
            if (criticalNextLevel >= critical && !SkillType.SpecialSkill.IsMaxLevel())
            {
                GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, critical, criticalNextLevel - critical);
            }
            else
            {
                GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, "Clear", !SkillType.SpecialSkill.IsMaxLevel());
            }
        }
        else
        {
            if (!SkillType.SpecialSkill.IsMaxLevel())
            {
                GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, critical);
            }
            else
            {
                GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, "Clear", false);
            }
        }
    }

    private void InspectHoldThrow(int throwLevel, bool previewNextLevel)
    {
        var normalDamage = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDamage(PlayerBulletType.HoldAndThrow, throwLevel);
        var normalDamageNextLevel = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDamage(PlayerBulletType.HoldAndThrow, throwLevel + 1);

        if (previewNextLevel)
        {
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDamage, normalDamageNextLevel - normalDamage);
        }
        else
        {
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDamage);
        }
    }

    private void InspectDoubleJump(int jumpLevel, bool previewNextLevel)
    {
        var normalDamage = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDamage(PlayerBulletType.DoubleJump, jumpLevel);
        var normalDamageNextLevel = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDamage(PlayerBulletType.DoubleJump, jumpLevel + 1);

        // With toggleToOn set, the preview row always reads On and is highlighted only when the
        // current level is 0.
        var on = jumpLevel > 0;
        var toggleToOn = true;

        if (previewNextLevel)
        {
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDamage, normalDamageNextLevel - normalDamage);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.DoubleJump, on || toggleToOn ? "On" : "Off", !on && toggleToOn);
        }
        else
        {
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDamage);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.DoubleJump, on ? "On" : "Off", false);
        }
    }

    private void InspectShooting(int shootingLevel, bool previewNextLevel)
    {
        bool on = true;
        var gunData = SingletonScriptableObject<PlayerConfig>.Instance.GetGunData(shootingLevel);
        var gunDataNext = SingletonScriptableObject<PlayerConfig>.Instance.GetGunData(shootingLevel + 1);

        // Missing gun data at either level counts as 0 damage and 0 ammo with auto fire and
        // piercing off, so the rows still render.
        int normalDamage = gunData == null ? 0 : gunData.NormalBullet.Damage;
        int normalDamageNextLevel = gunDataNext == null ? 0 : gunDataNext.NormalBullet.Damage;
        int ammo = gunData == null ? 0 : gunData.Ammo;
        int ammoNextLevel = gunDataNext == null ? 0 : gunDataNext.Ammo;
        bool autoFire = gunData == null ? false : gunData.Automatic;
        bool autoFireNextLevel = gunDataNext == null ? false : gunDataNext.Automatic;
        bool passThrough = gunData == null ? false : gunData.NormalBullet.PassThrough;
        bool passThroughNextLevel = gunDataNext == null ? false : gunDataNext.NormalBullet.PassThrough;

        if (previewNextLevel)
        {
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDamage, normalDamageNextLevel - normalDamage);
            // Auto and Piercing read On if either level has the feature and are highlighted only
            // when the next level turns it on.
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Auto, autoFire || autoFireNextLevel ? "On" : "Off", !autoFire && autoFireNextLevel == on);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Ammo, ammo, ammoNextLevel - ammo);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Piercing, passThrough || passThroughNextLevel ? "On" : "Off", !passThrough && passThroughNextLevel == on);
        }
        else
        {
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, normalDamage);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Auto, autoFire ? "On" : "Off", false);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Ammo, ammo);
            GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Piercing, passThrough ? "On" : "Off", false);
        }
    }

    private void InitSkillLevel()
    {
        _levelKnobPool = new BasePool(SingletonScriptableObject<PrefabFactory>.Instance.ShopLevelKnob, 0);
    }

    private BasePool _levelKnobPool;

    private GameObject GetSkillLevelKnob()
    {
        return _levelKnobPool.GetObjectRelative(_skillLevelKnobRoot);
    }

    private void SetSkillLevel(int currentLevel, int maxLevel, int levelReq, bool previewNextLevel)
    {
        // A requirement of 0 or less, or a player level that reaches it, counts as unlocked: level
        // 0 then reads UNLOCKED and higher levels read LEVEL n, while a locked skill reads REQ
        // LEVEL with the required level.
        if(levelReq <= 0 || GamePrefs.PlayerLevel >= levelReq)
        {
            if(currentLevel == 0)
            {
                _txtSkillLevel.text = LevelUnlocked;
            }
            else
            {
                _txtSkillLevel.text = string.Format(LevelFormat, currentLevel);
            }
        }
        else
        {
            _txtSkillLevel.text = string.Format(LevelLockedFormat, levelReq);
        }

        _skillLevelKnobRoot.SetActiveChildren(false);

        // One knob is placed per level up to maxLevel: levels already taken are full, the next one
        // is marked new when previewing, and the rest are empty. Max 5 and current 2 with preview
        // gives full, full, new, empty, empty.
        for (int i = 0; i < maxLevel; i++)
        {
            var knob = GetSkillLevelKnob().GetComponent<Image>();

            if (i < currentLevel)
            {
                knob.sprite = SingletonScriptableObject<SpriteFactory>.Instance.LevelKnobFull;
            }
            else if (i == currentLevel && previewNextLevel)
            {
                knob.sprite = SingletonScriptableObject<SpriteFactory>.Instance.LevelKnobNew;
            }
            else
            {
                knob.sprite = SingletonScriptableObject<SpriteFactory>.Instance.LevelKnobEmpty;
            }
            // Setting the sibling index keeps the knobs in level order under their root.
            knob.transform.SetSiblingIndex(i);
        }
    }

    private void SetLevelLockedInspector(int levelReq)
    {
        _skillLevelKnobRoot.SetActiveChildren(false);
        _txtSkillLevel.text = string.Format(LevelLockedFormat, levelReq);
    }
}
