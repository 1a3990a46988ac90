/*
 * Builds and runs the costume tab of the shop. InitShop creates a titled grid of costume buttons
 * for each of the hat, shirt and combo sections and stores them by section and costume index.
 * SelectCostume, BuyCostume and EquipCostume pass choices to the shop inspector, the character
 * preview and the saved player settings, then refresh the buttons and move the focus marker. The
 * three tab buttons scroll to a section, and scrolling the list changes which tab is highlighted
 * unless a scroll started by a tab is still running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Manager;
using UnityEngine.Events;
using Assets.Scripts.Utils;

public class ShopCostume : ShopTab
{
    public enum Type
    {
        Hat = 0,
        Shirt,
        Combo
    }

    private GameObject[] _titles;
    private ShopCostumeButton[][] _costumeButtons;
    private ShopBaseButton[] _comingSoonButtons;

    [SerializeField]
    [Header("UI Reference")]
    private Button _btnHatTab;
    [SerializeField]
    private Button _btnShirtTab;
    [SerializeField]
    private Button _btnComboTab;

    private bool _stopUpdateTabUI;

    private readonly float ShowSize = 1f;
    private readonly float HideSize = 0.9f;
    private readonly Color HideColorTab = new Color(0.7f, 0.7f, 0.7f, 1);
    private readonly Color ShowColorTab = new Color(1, 1, 1, 1);
    private readonly Color HideColorIcon = new Color(0.30588236f, 0.1882353f, 0.08235294f, 1);
    private readonly Color ShowColorIcon = new Color(0.43529412f, 0.31764707f, 0.12941177f, 1);

    public override void Init()
    {
        _btnHatTab.onClick.AddListener(() => { SwitchTab(Type.Hat); });
        _btnShirtTab.onClick.AddListener(() => { SwitchTab(Type.Shirt); });
        _btnComboTab.onClick.AddListener(() => { SwitchTab(Type.Combo); });
        InitShop();
        // InitShop must run before SwitchTab, which reads the title objects InitShop creates.
        SwitchTab(Type.Hat);
        base.Init();
    }

    protected override void SetEnabled(bool enabled)
    {
        // The show animations replay only when the tab goes from hidden to shown, not on repeated
        // enable calls.
        if (!_contentRoot.activeInHierarchy && enabled)
        {
            for (int i = 0; i < _costumeButtons.Length; ++i)
            {
                for (int j = 0; j < _costumeButtons[i].Length; ++j)
                {
                    _costumeButtons[i][j].PlayShow();
                }
                _comingSoonButtons[i].PlayShow();
            }
        }
        base.SetEnabled(enabled);
        // The combo tab button's parent object is shown and hidden along with this tab.
        _btnComboTab.transform.parent.gameObject.SetActive(enabled);
    }

    private void InitShop()
    {
        // There is one section for each Type member, so adding a member adds a section.
        int numTypes = System.Enum.GetValues(typeof(Type)).Length;

        _titles = new GameObject[numTypes];
        _costumeButtons = new ShopCostumeButton[numTypes][];
        _comingSoonButtons = new ShopBaseButton[numTypes];

        for (int i = 0; i < numTypes; ++i)
        {
            string type = string.Empty;
            switch ((Type)i)
            {
                case Type.Hat:
                    type = "HATS";
                    break;
                case Type.Shirt:
                    type = "SHIRTS";
                    break;
                case Type.Combo:
                    type = "COMBOS";
                    break;
                default:
                    break;
            }

            _titles[i] = SingletonScriptableObject<PrefabFactory>.Instance.ShopTitle.Create(_contentRoot.transform, false);
            _titles[i].GetComponentInChildren<Text>().text = type;

            Transform gridGroup = SingletonScriptableObject<PrefabFactory>.Instance.ShopGroupGrid.Create(_contentRoot.transform, false).transform;

            // Every section gets one button per costume.
            _costumeButtons[i] = new ShopCostumeButton[Configs.NumCostume];

            for (int j = 0;  j < _costumeButtons[i].Length; ++j)
            {
                // Buttons are created in display order from Configs.CostumeOrder but stored at the
                // costume's own index, so GetButton(type, costumeIndex) finds them. Every slot is
                // filled only if the order lists each index below NumCostume exactly once. The
                // show delay follows the display position j.
                int index = (int)Configs.CostumeOrder[j];

                _costumeButtons[i][index] = SingletonScriptableObject<PrefabFactory>.Instance.ShopCostumeButton.Create(gridGroup, false).GetComponent<ShopCostumeButton>();
                _costumeButtons[i][index].Construct(index, (Type)i);
                _costumeButtons[i][index].SetShowDelay(j);
            }

            _comingSoonButtons[i] = SingletonScriptableObject<PrefabFactory>.Instance.ShopComingSoonButton.Create(gridGroup, false).GetComponent<ShopBaseButton>();
            // The coming-soon button is created after the costume buttons, so it sits last in the
            // grid and gets the next show delay.
            _comingSoonButtons[i].SetShowDelay(_costumeButtons[i].Length);
        }
    }

    public void SelectCostume(Type type, int comboID, Transform buttonTransform)
    {
        switch (type)
        {
            case Type.Hat:
                ShopManager.Inspector.InspectCostumeHat(comboID);
                ShopManager.PreviewManager.PreviewHat(comboID);
                break;
            case Type.Shirt:
                ShopManager.Inspector.InspectCostumeShirt(comboID);
                ShopManager.PreviewManager.PreviewShirt(comboID);
                break;
            case Type.Combo:
                ShopManager.Inspector.InspectCostumeCombo(comboID);
                ShopManager.PreviewManager.SetCombo(comboID);
                break;
            default:
                break;
        }

        SimpleSingleton<ShopManager>.Instance.FocusItem(buttonTransform);
    }

    public void BuyCostume(Type type, int costumeIndex, Transform buttonTransform, Image icon)
    {

        // Scrolls to the button's y within its grid, plus a fixed 180-unit offset, before the
        // unlock popup appears.
        SimpleSingleton<ShopManager>.Instance.ScrollTo(buttonTransform.parent.localPosition.y + buttonTransform.localPosition.y + 180f, null);
        var frameLocked = SingletonScriptableObject<SpriteFactory>.Instance.FrameLocked;
        var frameCommon = SingletonScriptableObject<SpriteFactory>.Instance.Frames[0];
        ShopUnlockPopup.Create(icon.transform, icon.sprite, frameLocked, icon.sprite, frameCommon, true, false);

        switch (type)
        {
            case Type.Hat:
                GamePrefs.PurchaseHat(costumeIndex);
                break;
            case Type.Shirt:
                GamePrefs.PurchaseShirt(costumeIndex);
                break;
            // A combo unlocks both the hat and the shirt that share its costume index.
            case Type.Combo:
                GamePrefs.PurchaseHat(costumeIndex);
                GamePrefs.PurchaseShirt(costumeIndex);
                break;
            default:
                break;
        }

        // Buying always equips the item at once.
        EquipCostume(type, costumeIndex);
    }

    public void EquipCostume(Type type, int costumeIndex)
    {
        switch (type)
        {
            case Type.Hat:
                GamePrefs.PlayerHatIndex = costumeIndex;
                ShopManager.PreviewManager.PreviewHat(costumeIndex);
                break;
            case Type.Shirt:
                GamePrefs.PlayerShirtIndex = costumeIndex;
                ShopManager.PreviewManager.PreviewShirt(costumeIndex);
                break;
            case Type.Combo:
                // A combo is stored as matching hat and shirt indices, not as a separate saved
                // value.
                GamePrefs.PlayerHatIndex = costumeIndex;
                GamePrefs.PlayerShirtIndex = costumeIndex;
                ShopManager.PreviewManager.SetCombo(costumeIndex);
                break;
            default:
                break;
        }

        Refresh();
        SimpleSingleton<ShopManager>.Instance.FocusItem(GetButton(type, costumeIndex).transform);
        ShopManager.Inspector.InspectCostumeNone();
        ShopManager.PreviewManager.CostumeTintScale();
    }

    /// <summary>
    /// Looks up by section first, then by costume index, in the layout InitShop created.
    /// </summary>
    private ShopCostumeButton GetButton(Type type, int index)
    {
        return _costumeButtons[(int)type][index];
    }

    public void FocusAndBuyCostume(CostumeType costume)
    {
        SwitchTab(Type.Combo);

        // Because buttons are stored by costume index, a match always resolves to (int)costume;
        // the purchase runs once for each time the costume appears in the order.
        for (int i = 0; i < Configs.CostumeOrder.Length; ++i)
        {
            if (Configs.CostumeOrder[i] == costume)
            {
                int index = (int)Configs.CostumeOrder[i];
                GetButton(Type.Combo, index).PurchaseCostume();
            }
        }
    }

    private void Refresh()
    {
        for (int i = 0; i < _costumeButtons.Length; ++i)
        {
            for (int j = 0; j < _costumeButtons[i].Length; ++j)
            {
                _costumeButtons[i][j].Refresh();
            }
        }
    }

    #region Tab
    private void SwitchTab(Type type)
    {
        _stopUpdateTabUI = true;
        // The flag stops OnScroll from changing the highlight while the scroll tween runs, and the
        // completion callback clears it. The 40-unit offset is added to the title's y position.
        SimpleSingleton<ShopManager>.Instance.ScrollTo(_titles[(int)type].transform.localPosition.y + 40f, () =>
        {
            _stopUpdateTabUI = false;
        });
        UpdateTabUI(type);
    }

    private void UpdateTabUI(Type type)
    {

        // Tab indices 0, 1 and 2 match Hat, Shirt and Combo. The selected tab gets a white tint,
        // the brighter icon colour and full scale; the others are dimmed and shrunk to 0.9.
        _btnHatTab.GetComponent<Image>().color = (int)type == 0 ? ShowColorTab : HideColorTab;
        _btnHatTab.transform.GetChild(0).GetComponent<Image>().color = (int)type == 0 ? ShowColorIcon : HideColorIcon;
        _btnHatTab.transform.SetScaleXY((int)type == 0 ? ShowSize : HideSize);

        _btnShirtTab.GetComponent<Image>().color = (int)type == 1 ? ShowColorTab : HideColorTab;
        _btnShirtTab.transform.GetChild(0).GetComponent<Image>().color = (int)type == 1 ? ShowColorIcon : HideColorIcon;
        _btnShirtTab.transform.SetScaleXY((int)type == 1 ? ShowSize : HideSize);

        _btnComboTab.GetComponent<Image>().color = (int)type == 2 ? ShowColorTab : HideColorTab;
        _btnComboTab.transform.GetChild(0).GetComponent<Image>().color = (int)type == 2 ? ShowColorIcon : HideColorIcon;
        _btnComboTab.transform.SetScaleXY((int)type == 2 ? ShowSize : HideSize);
    }

    public void OnScroll(Vector2 contentPosition)
    {
        if (_stopUpdateTabUI)
        {
            return;
        }

        // Highlights the first section, in the order Hat, Shirt, Combo, whose title has an
        // absolute y greater than the content's y minus 1500. The passed position is ignored in
        // favour of the live content position, and if no section qualifies the highlight stays as
        // it was.
        for (int i = 0; i < _titles.Length; ++i)
        {
            if ((SimpleSingleton<ShopManager>.Instance.ScrollRect.content.localPosition.y - 1500f) < Mathf.Abs(_titles[i].transform.localPosition.y))
            {
                UpdateTabUI((Type)i);
                break;
            }
        }
    }
    #endregion
}
