/*
 * Shows one skill in the shop and keeps it in one of four looks: locked by player level, at max
 * level, not yet owned, or upgradable. Init stores the skill and rebuilds the look now and on
 * every PlayerLevelChanged message. ConstructUI picks the state, and the Set methods add or remove
 * child objects made from PrefabFactory prefabs. A click selects the skill through
 * ShopManager.ShopSkill, and a successful purchase from the child buy button asks it to buy the
 * skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSkillButton : ShopBaseButton
{
    [Header("UI Reference")]
    [SerializeField] private Image _icon;
    [SerializeField] private Image _frame;
    [SerializeField] private Text _txtLevel;

    private GameObject _buttonPurchase;
    private GameObject _lockObj;
    private GameObject _maxObj;
    private GameObject _upgradeableObj;
    private SkillType _skill;

    private static readonly string LevelFormat = "Lv.{0}";

    public Image Icon
    {
        get
        {
            return _icon;
        }
    }

    private ShopSkillConfig _config
    {
        get
        {
            return SingletonScriptableObject<ShopConfig>.Instance.SkillConfig;
        }
    }

    void Awake()
    {
        this.GetComponent<Button>().onClick.AddListener(OnClickSelect);
    }

    public void Init(SkillType skill)
    {
        _skill = skill;
        Messenger.AddListener<int>(EventID.PlayerLevelChanged, (x) =>
        {
            ConstructUI();
        });

        ConstructUI();
    }

    public void ConstructUI()
    {
        int skillLevel = _skill.GetLevel();
        bool skillIsMaxLevel = _skill.IsMaxLevel();
        ShopSkillData config = _config.GetSkillData(_skill);

        _icon.sprite = config.Icon;
        _txtLevel.text = string.Format(LevelFormat, skillLevel);

        _frame.sprite = ShopManager.ShopSkill.GetFrame(_skill, skillLevel);

        // The order of checks matters. The level gate comes first, so with UnlockLevel 5 and
        // player level 3 the button is locked even if the skill already has levels. A skill level
        // of 0 or less means the skill is not owned yet.
        if (GamePrefs.PlayerLevel < config.UnlockLevel)
        {
            SetLock();
        }
        else if (skillIsMaxLevel)
        {
            SetMaxLevel();
        }
        else if (skillLevel <= 0)
        {
            SetUnlocked(_config.GetBuyData(_skill));
        }
        else
        {
            SetPurchase(_config.GetBuyData(_skill));
        }
    }

    private void SetLock()
    {
        if (_lockObj == null)
        {
            _lockObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopLockObj.Create(this.transform);
            // The prefab's own position is used as the local offset under this button.
            _lockObj.transform.localPosition = SingletonScriptableObject<PrefabFactory>.Instance.ShopLockObj.transform.position;
        }

        _icon.material = SingletonScriptableObject<MaterialFactory>.Instance.UILocked;
        _txtLevel.transform.parent.gameObject.SetActive(false);
    }

    private void SetUnlocked(BuyData buyData)
    {
        // SetPurchase clears the icon material and shows the level label, so the locked look is
        // applied after it. An unowned skill thus gets a buy button but a greyed icon and no
        // level.
        SetPurchase(buyData);
        _icon.material = SingletonScriptableObject<MaterialFactory>.Instance.UILocked;
        _txtLevel.transform.parent.gameObject.SetActive(false);
    }

    private void SetPurchase(BuyData buyData)
    {
        if (_lockObj != null)
        {
            Destroy(_lockObj);
        }

        // The buy button is rebuilt on each call so it is initialised with the current BuyData and
        // callback.
        if (_buttonPurchase != null)
        {
            Destroy(_buttonPurchase);
            _buttonPurchase = null;
        }

        if (_buttonPurchase == null)
        {
            _buttonPurchase = SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton.Create(this.transform);
            _buttonPurchase.transform.localPosition = SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton.transform.position;
            _buttonPurchase.GetComponent<ShopBuyButton>().Init(buyData, OnBuySkill);
        }

        _icon.material = null;
        _txtLevel.transform.parent.gameObject.SetActive(true);
    }

    private void SetMaxLevel()
    {
        if (_buttonPurchase != null)
        {
            Destroy(_buttonPurchase);
        }

        if (_lockObj != null)
        {
            Destroy(_lockObj);
        }

        if (_maxObj == null)
        {
            _maxObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopMaxLevelObj.Create(this.transform);
            _maxObj.transform.localPosition = SingletonScriptableObject<PrefabFactory>.Instance.ShopMaxLevelObj.transform.position;
        }

        _icon.material = null;
        _txtLevel.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds or removes the upgradeable marker; repeated calls with the same value change nothing.
    /// </summary>
    public void SetUpgradeable(bool enabled)
    {
        if (enabled && _upgradeableObj == null)
        {
            _upgradeableObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopUpgradeableObj.CreateWithLocalPosition(this.transform);
        }
        else if (!enabled && _upgradeableObj != null)
        {
            Destroy(_upgradeableObj);
            _upgradeableObj = null;
        }
    }

    private void OnClickSelect()
    {
        // A locked skill is still selected; the lock only shakes as feedback.
        if (_lockObj != null)
        {
            _lockObj.GetComponent<ButtonShake>().ManualShake();
        }

        ShopManager.ShopSkill.SelectSkill(_skill, this.transform);
    }

    private void OnBuySkill(bool success)
    {
        // A failed purchase leaves the button as it is.
        if (success == false)
        {
            return;
        }

        ShopManager.ShopSkill.BuySkill(_skill);
    }
}
