/*
 * A shop list entry for one costume index and one costume type (hat, shirt or combo) that shows
 * the costume's icon and swaps between a buy, an equip and an equipped button according to
 * ownership and equip state read from GamePrefs. Construct stores the index and type and builds
 * the first state, and Refresh re-evaluates that state later. Every data property reads the shared
 * config or GamePrefs on each access, so only the spawned button objects are kept between calls.
 * Clicks are passed to the shared costume shop, which performs the purchase, equip and selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopCostumeButton : ShopBaseButton
{
    [SerializeField, Header("UI Reference")]
    private Image _icon;

    /// <summary>
    /// The action buttons are created on first need and then reused by toggling them active, except
    /// the buy button, which is destroyed once the costume is owned.
    /// </summary>
    private GameObject _buttonEquipped;
    private GameObject _buttonEquip;
    private GameObject _buttonBuy;

    private int _comboIndex;
    private ShopCostume.Type _type;

    private ShopCostumeConfig _config
    {
        get { return SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig; }
    }

    private CostumeComboItemData _data
    {
        get { return _config.GetCombo(_comboIndex); }
    }

    private ShopCostume _shop
    {
        get { return ShopManager.ShopCostume; }
    }

    /// <summary>
    /// For Combo both the hat and the shirt at this index must be owned; a type outside the three
    /// cases yields false.
    /// </summary>
    private bool _isOwned
    {
        get
        {
            switch (_type)
            {
                case ShopCostume.Type.Hat:
                    return GamePrefs.IsHatOwned(_comboIndex);
                case ShopCostume.Type.Shirt:
                    return GamePrefs.IsShirtOwned(_comboIndex);
                case ShopCostume.Type.Combo:
                    return GamePrefs.IsHatOwned(_comboIndex) && GamePrefs.IsShirtOwned(_comboIndex);
            }
            return false;
        }
    }

    /// <summary>
    /// Combo counts as equipped only when the player's hat index and shirt index both equal this
    /// index.
    /// </summary>
    private bool _isEquipped
    {
        get
        {
            switch (_type)
            {
                case ShopCostume.Type.Hat:
                    return _comboIndex == GamePrefs.PlayerHatIndex;
                case ShopCostume.Type.Shirt:
                    return _comboIndex == GamePrefs.PlayerShirtIndex;
                case ShopCostume.Type.Combo:
                    return _comboIndex == GamePrefs.PlayerShirtIndex && _comboIndex == GamePrefs.PlayerHatIndex;
            }
            return false;
        }
    }

    /// <summary>
    /// Yields null for a type outside the three cases, and that value is what SetPurchaseButton
    /// passes to ShopBuyButton.Init.
    /// </summary>
    private BuyData _buyData
    {
        get
        {
            switch (_type)
            {
                case ShopCostume.Type.Hat:
                    return _data.HatBuyData;
                case ShopCostume.Type.Shirt:
                    return _data.ShirtBuyData;
                case ShopCostume.Type.Combo:
                    return _data.ComboBuyData;
            }
            return null;
        }
    }

    private Sprite _iconSprite
    {
        get
        {
            switch (_type)
            {
                case ShopCostume.Type.Hat:
                    return _data.HatIcon;
                case ShopCostume.Type.Shirt:
                    return _data.ShirtIcon;
                case ShopCostume.Type.Combo:
                    return _data.ComboIcon;
            }
            return null;
        }
    }

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnSelect);
    }

    /// <summary>
    /// Must run before the entry is shown, since every property depends on the index and type
    /// stored here.
    /// </summary>
    public void Construct(int comboID, ShopCostume.Type type)
    {
        _comboIndex = comboID;
        _type = type;
        UpdateUI();
    }

    /// <summary>
    /// Unlike UpdateUI it leaves the icon alone, and its not-owned branch runs only when an equip
    /// button was created earlier, hiding both equip buttons before restoring the buy button.
    /// </summary>
    public void Refresh()
    {
        if (_isOwned)
        {
            SetEquipButton();
            if (_isEquipped)
            {
                SetEquippedButton();
            }
        }
        else if (_buttonEquip != null)
        {
            _buttonEquip.SetActive(false);
            if (_buttonEquipped != null) _buttonEquipped.SetActive(false);
            SetPurchaseButton();
        }
    }

    protected virtual void UpdateUI()
    {
        _icon.sprite = _iconSprite;

        // An owned costume first gets the Equip button; SetEquippedButton then hides it in favour
        // of the Equipped label when this index is worn.
        if (_isOwned)
        {
            SetEquipButton();
            if (_isEquipped)
            {
                SetEquippedButton();
            }
        }
        else
        {
            SetPurchaseButton();
        }
    }

    private void SetPurchaseButton()
    {
        // Returning early means repeated calls never stack a second buy button.
        if (_buttonBuy != null) return;

        _buttonBuy = SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton.
            Create(transform, false);
        _buttonBuy.transform.localPosition = 
            SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton.transform.position;
        _buttonBuy.GetComponent<ShopBuyButton>().Init(_buyData, OnClickBuyCostume);
    }

    private static readonly string StrEquip = "Equip";
    private static readonly string StrEquipped = "Equipped";

    private void SetEquipButton()
    {
        if (_buttonBuy != null) Destroy(_buttonBuy);

        if (_buttonEquipped != null) _buttonEquipped.SetActive(false);

        // The click listener is attached only when the button is created, so turning it back on
        // never adds a duplicate handler.
        if (_buttonEquip != null)
        {
            _buttonEquip.SetActive(true);
        }
        else
        {
            _buttonEquip = SingletonScriptableObject<PrefabFactory>.Instance.ShopActionButton.
                Create(transform, false);
            _buttonEquip.transform.localPosition =
                SingletonScriptableObject<PrefabFactory>.Instance.ShopActionButton.transform.position;
            _buttonEquip.GetComponentInChildren<Text>().text = StrEquip;
            _buttonEquip.GetComponent<Button>().onClick.AddListener(OnClickEquip);
        }
    }

    private void SetEquippedButton()
    {
        if (_buttonBuy != null) Destroy(_buttonBuy);
        if (_buttonEquip != null) _buttonEquip.SetActive(false);

        // The Equipped label gets no click listener, so an equipped costume offers no action from
        // this entry.
        if (_buttonEquipped == null)
        {
            _buttonEquipped = SingletonScriptableObject<PrefabFactory>.Instance.ShopActionFinishedButton.
                Create(transform, false);
            _buttonEquipped.transform.localPosition =
                SingletonScriptableObject<PrefabFactory>.Instance.ShopActionFinishedButton.transform.position;
            _buttonEquipped.GetComponentInChildren<Text>().text = StrEquipped;
        }
        else
        {
            _buttonEquipped.SetActive(true);
        }
    }

    private void OnClickBuyCostume(bool success)
    {
        // The flag comes from the callback registered with ShopBuyButton in SetPurchaseButton;
        // false leaves the entry unchanged.
        if (!success) return;

        _shop.BuyCostume(_type, _comboIndex, transform, _icon);
    }

    protected virtual void OnClickEquip()
    {
        _shop.EquipCostume(_type, _comboIndex);
    }

    private void OnSelect()
    {
        _shop.SelectCostume(_type, _comboIndex, transform);
    }

    public void PurchaseCostume()
    {
        // Follows the same path as a successful buy click, without going through the buy button.
        OnClickBuyCostume(true);
    }
}
