/*
 * Builds the miscellaneous shop tab out of six groups, each with a title and a container, holding
 * boosters, gem packs, one-time unlocks, coin packs, star packs and a special offer. Init creates
 * every group and fills each row of _shopBaseButtons through the Construct methods. It then
 * staggers the show animation by position, and SetEnabled replays that animation when the tab is
 * opened. Gem, coin and star packs are chosen at build time: packs sized to what the player still
 * lacks, such as unowned costumes or unmaxed skills, padded at random up to four. Buy results come
 * back through per-button callbacks that credit or announce rewards and refocus IAP packs, and
 * FocusGroup scrolls to an item and pulses it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShopMisc : ShopTab
{
    /// <summary>
    /// Inventory button for the mana booster, kept so its visibility can follow whether the special
    /// skill is unlocked for use.
    /// </summary>
    private GameObject _manaBoosterInventory;
    /// <summary>
    /// Shop button for the mana booster, locked or unlocked by the same special skill check.
    /// </summary>
    private ShopMiscButton _manaBoosterButton;

    /// <summary>
    /// The order of the values sets the order groups are created in, and each value indexes
    /// _titles, _groups and _shopBaseButtons.
    /// </summary>
    public enum Group
    {
        SpecialOffer,
        Booster,
        Gem,
        Misc,
        Coin,
        Star
    }

    [Header("UI References")]
    [SerializeField] private Transform _boosterRoot;

    /// <summary>
    /// Config indexes of the coin packs shown, sorted ascending; a button's position in the group
    /// is its position in this list, which is what GetRightPackIndex returns.
    /// </summary>
    private List<int> _coinPackIndexes;
    /// <summary>
    /// Pulse on the last focused item, kept so a new focus can finish it first.
    /// </summary>
    private Tween _focusTween;

    private GameObject[] _titles;
    private GameObject[] _groups;
    /// <summary>
    /// Buttons per group, indexed by (int)Group and then by position in the group; every row must
    /// be filled before the show-delay loop in Init runs.
    /// </summary>
    private ShopBaseButton[][] _shopBaseButtons;

    private List<int> _gemPackIndexes;

    private ShopMiscConfig _config
    {
        get { return ShopConfig.Instance.MiscConfig; }
    }
    
    public override void Init()
    {
        // One title, one group container and one button row per Group value.
        int groupCount = Enum.GetValues(typeof(Group)).Length;
        _titles = new GameObject[groupCount];
        _groups = new GameObject[groupCount];
        _shopBaseButtons = new ShopBaseButton[groupCount][];
        for (int i = 0; i < groupCount; i++)
        {
            CreateGroup((Group)i);
        }

        InitBoosterInventory();
        ConstructBoosterGroup();
        ConstructGemGroup();
        ConstructCoinGroup();
        ConstructMiscGroup();
        ConstructStarGroup();
        ConstructSpecialOfferGroup();
        // Star buttons are swapped for a max-level marker when the player level changes.
        Messenger.AddListener<int>(EventID.PlayerLevelChanged, OnPlayerLevelChanged);
        for (int i = 0; i < _shopBaseButtons.Length; i++)
        {
            for (int j = 0; j < _shopBaseButtons[i].Length; j++)
            {
                // The delay follows position within the group, so buttons in each group appear one
                // after another; the third gem pack, for example, gets SetShowDelay(2).
                _shopBaseButtons[i][j].SetShowDelay(j);
            }
        }
        base.Init();
    }

    protected override void SetEnabled(bool enabled)
    {
        // Show animations replay only when the tab goes from hidden to shown, which is checked
        // before base.SetEnabled runs; enabling an already visible tab plays nothing.
        if (!_contentRoot.activeInHierarchy && enabled)
        {
            for (int i = 0; i < _shopBaseButtons.Length; i++)
            {
                for (int j = 0; j < _shopBaseButtons[i].Length; j++)
                {
                    _shopBaseButtons[i][j].PlayShow();
                }
            }
        }

        base.SetEnabled(enabled);

        // The booster inventory under _boosterRoot is shown and hidden together with the tab.
        _boosterRoot.gameObject.SetActive(enabled);
    }

    public override void Focus()
    {
        base.Focus();
        // The offer state is only touched while the scroll snap is on its first page.
        if (StageSelection.Instance.HorizontalScrollSnap.PageIndex != 0)
        {
            return;
        }

        // A negative OfferState is reset to zero and ShopNotificationManager is updated; values of
        // zero or more are left alone.
        if (GamePrefs.OfferState < 0)
        {
            GamePrefs.OfferState = 0;
            ShopNotificationManager.Update();
        }
    }

    /// <summary>
    /// Returns a position within the shown packs, not a config index: the first shown pack whose
    /// Value covers missingValue, scanning all but the last, else the last position. With shown
    /// values 100, 500, 1200 and 5000, a missingValue of 600 gives 2 and 9000 gives 3. Groups other
    /// than Coin and Gem give 0.
    /// </summary>
    public int GetRightPackIndex(int missingValue, Group productGroup)
    {
        List<int> packIndexes;
        ShopProduct[] products;
        switch(productGroup)
        {
            case Group.Coin:
                packIndexes = _coinPackIndexes;
                products = _config.CoinPacks;
                break;
            case Group.Gem:
                packIndexes = _gemPackIndexes;
                products = _config.GemPacks;
                break;
            default:
                return 0;
        }

        for(int i = 0; i < packIndexes.Count - 1; i++)
        {
            if(products[packIndexes[i]].Value >= missingValue)
            {
                return i;
            }
        }
        return packIndexes.Count - 1;
    }

    private void CreateGroup(Group group)
    {
        // The special offer uses its own title and container prefabs; the other groups share a
        // title prefab and a grid layout.
        if(group == Group.SpecialOffer)
        {
            _titles[(int)group] = PrefabFactory.Instance.ShopTitleOffer.Create(_contentRoot.transform, false);
            _groups[(int)group] = PrefabFactory.Instance.ShopGroupOffer.Create(_contentRoot.transform, false);
        }
        else
        {
            _titles[(int)group] = PrefabFactory.Instance.ShopTitle.Create(_contentRoot.transform, false);
            _groups[(int)group] = PrefabFactory.Instance.ShopGroupGrid.Create(_contentRoot.transform, false);
        }

        string content = string.Empty;
        switch (group)
        {
            case Group.Booster:
                content = "BOOSTERS";
                break;
            case Group.Gem:
                content = "GEMS";
                break;
            case Group.Coin:
                content = "COINS";
                break;
            case Group.Misc:
                content = "MISC";
                break;
            case Group.Star:
                content = "STARS";
                break;
            case Group.SpecialOffer:
                content = "SPECIAL OFFER";
                break;
            default:
                break;
        }

        _titles[(int)group].GetComponentInChildren<Text>().text = content;
    }

    public void FocusGroup(Group group, int index = 0)
    {
        // Scrolls to the group's title position plus 40 before clicking the item.
        ShopManager.Instance.ScrollTo(_titles[(int)group].transform.localPosition.y + 40);
        Transform item = null;
        switch (group)
        {
            case Group.Booster:
                // Child 0 of the booster group is the daily reward button from
                // ConstructBoosterGroup, so booster index n is child n + 1.
                item = _groups[(int)group].transform.GetChild(1 + index);
                // Invoking the click runs the item's select handler just as a tap would.
                item.GetComponent<Button>().onClick.Invoke();
                break;
            default:
                item = _groups[(int)group].transform.GetChild(index);
                item.GetComponent<Button>().onClick.Invoke();
                break;
        }

        // Any running pulse is completed and killed first, so its item is back at its scale and
        // scales don't stack from repeated focus calls. The pulse grows the item to 1.1x over
        // 0.2s, then yoyos back once.
        if (_focusTween != null) _focusTween.Kill(true);
        _focusTween = item.DOScale(item.localScale.x * 1.1f, 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(0.3f);
    }

#region GemGroup
    private void ConstructGemGroup()
    {
        int groupIndex = (int)Group.Gem;
        // Sorting puts the buttons in config order, and _gemPackIndexes keeps that order for
        // GetRightPackIndex.
        _gemPackIndexes = GetGemPackIndexes();
        _gemPackIndexes.Sort();
        _shopBaseButtons[groupIndex] = new ShopBaseButton[_gemPackIndexes.Count];
        for (int i = 0; i < _gemPackIndexes.Count; i++)
        {
            GameObject buttonObj = PrefabFactory.Instance.ShopMiscButton.Create(_groups[groupIndex].transform, false);
            ShopMiscButton miscButton = buttonObj.GetComponent<ShopMiscButton>();
            _shopBaseButtons[groupIndex][i] = miscButton;
            // Copied per iteration so each callback keeps its own position rather than the loop's
            // final i.
            int index = i;
            ShopProduct gemPack = _config.GemPacks[_gemPackIndexes[i]];
            // On success the gem value is broadcast with the button's world position, and IAP
            // purchases also refocus this same button.
            Callback<bool> callback = (bool success) => { 
                if (success) {
                    Messenger.Broadcast<int, Vector3>(EventID.AddGemPos, gemPack.Value, miscButton.transform.position);
                    if(gemPack.BuyData.Type == BuyType.IAP) {                        
                        ShopManager.Instance.FocusMisc(ShopMisc.Group.Gem, index);
                    }
                }
            };
            Callback selectCallback = () => { ShopManager.Inspector.InspectGemPack(gemPack); };
            miscButton.InitConsumable(gemPack.BuyData, callback, selectCallback, gemPack.Icon, gemPack.Value);
        }
    }

    /// <summary>
    /// Picks gem packs sized to what the player can still buy, priced in coins. The targets are the
    /// cheapest unowned combo, then that or the cheapest unmaxed skill, then that or the priciest
    /// unmaxed skill, then the priciest unowned combo or the total of unmaxed skills. The price
    /// helpers return -1 (TotalSkillPrice returns 0) when nothing is left, so the &gt; 0 checks
    /// skip those targets. Duplicates are dropped and the list is padded to four.
    /// </summary>
    private List<int> GetGemPackIndexes()
    {
        List<int> result = new List<int>();
        int cheapestCostumeCombo = CheapestCostumeCombo();
        int cheapestSkill = CheapestSkill();
        int mostExpensiveCostumeCombo = MostExpensiveCostumeCombo();
        int mostExpensiveSkill = MostExpensiveSkill();
        int totalSkillPrice = TotalSkillPrice();
        if(cheapestCostumeCombo > 0)
        {
            result.AddIfNotExist(GetGemPack(cheapestCostumeCombo)); 
        }
        if(cheapestCostumeCombo > 0 || cheapestSkill > 0)
        {
            // The nested condition reduces to the cheapest combo when one exists, otherwise the
            // cheapest skill; when a combo exists the pack matches the one above and is not added
            // twice.
            result.AddIfNotExist(GetGemPack(cheapestCostumeCombo > 0 || cheapestSkill > 0 ? cheapestCostumeCombo > 0 ? cheapestCostumeCombo : cheapestSkill > 0 ? cheapestSkill : 0 : 0));
        }
        if(cheapestCostumeCombo > 0 || mostExpensiveSkill > 0)
        {
            result.AddIfNotExist(GetGemPack(cheapestCostumeCombo > 0 || mostExpensiveSkill > 0 ? cheapestCostumeCombo > 0 ? cheapestCostumeCombo : mostExpensiveSkill > 0 ? mostExpensiveSkill : 0 : 0));
        }
        if(mostExpensiveCostumeCombo > 0 || totalSkillPrice > 0)
        {
            result.AddIfNotExist(GetGemPack(mostExpensiveCostumeCombo > 0 || totalSkillPrice > 0 ? mostExpensiveCostumeCombo > 0 ? mostExpensiveCostumeCombo : totalSkillPrice : 0));
        }
        int count = 4 - result.Count;
        if(count > 0)
        {
            List<int> extraPacks = new List<int>();
            for(int i = 0; i < _config.GemPacks.Length; i++)
            {
                if(!result.Contains(i))
                {
                    extraPacks.Add(i);
                }
            }
            // Shuffling and then taking the first count entries yields count distinct random packs
            // that were not already chosen.
            extraPacks.Shuffle();
            for(int i = 0; i < count; i++)
            {
                result.Add(extraPacks[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Converts each pack's gems to coins with CoinsPerGem and returns the first pack whose worth
    /// covers coinValue, else the last pack. With CoinsPerGem 10, a 900-coin combo and packs of 50
    /// and 100 gems, it returns the 100-gem pack.
    /// </summary>
    private int GetGemPack(int coinValue)
    {
        for(int i = 0; i < _config.GemPacks.Length; i++)
        {
            if(_config.GemPacks[i].Value * Configs.CoinsPerGem >= coinValue)
            {
                return i;
            }
        }
        return _config.GemPacks.Length - 1;
    }

    /// <summary>
    /// Lowest coin price over boosters, starting from Damage and comparing each booster cast from 1
    /// up to NumBooster - 1.
    /// </summary>
    private int CheapestBooster()
    {
        int cheapestCost = _config.GetBoosterBuyData(Booster.Damage).CoinValue();
        for(int i = 1; i < BoosterHelper.NumBooster; i++)
        {
            int curCost = (_config.GetBoosterBuyData((Booster)i).CoinValue());
            if(curCost < cheapestCost)
            {
                cheapestCost = curCost;
            }
        }
        return cheapestCost;
    }

    /// <summary>
    /// Lowest coin price of any single unowned hat or shirt across all combos, or -1 when every hat
    /// and shirt is owned; -1 also marks the unset minimum during the scan.
    /// </summary>
    private int CheapestCostume()
    {
        ShopCostumeConfig config = ShopConfig.Instance.CostumeConfig;
        int cheapestEachPart = -1;
        for(int i = 0; i < config.Combos.Length; i++)
        {
            if(GamePrefs.IsHatOwned(i) == false)
            {       
                if(cheapestEachPart < 0 || config.Combos[i].HatBuyData.CoinValue() < cheapestEachPart)
                {
                    cheapestEachPart = config.Combos[i].HatBuyData.CoinValue();
                }
            }
            if(GamePrefs.IsShirtOwned(i) == false)
            {
                if(cheapestEachPart < 0 || config.Combos[i].ShirtBuyData.CoinValue() < cheapestEachPart)
                {
                    cheapestEachPart = config.Combos[i].ShirtBuyData.CoinValue();
                }
            }
        }
        return cheapestEachPart;
    }

    /// <summary>
    /// Lowest price among unowned combos, or -1 when every combo is owned.
    /// </summary>
    private int CheapestCostumeCombo()
    {
        ShopCostumeConfig config = ShopConfig.Instance.CostumeConfig;
        int comboCost = -1;
        for(int i = 0; i < config.Combos.Length; i++)
        {
            if(GamePrefs.IsComboOwned(i) == false)
            {
                if(comboCost < 0 || config.Combos[i].ComboBuyData.CoinValue() < comboCost)
                {
                    comboCost = config.Combos[i].ComboBuyData.CoinValue();
                }
            }
        }
        return comboCost;
    }

    /// <summary>
    /// Starting at -1 lets any non-negative price win the first comparison; the result stays -1
    /// when every combo is owned.
    /// </summary>
    private int MostExpensiveCostumeCombo()
    {
        ShopCostumeConfig config = ShopConfig.Instance.CostumeConfig;
        int mostExpensive = -1;
        for(int i = 0; i < config.Combos.Length; i++)
        {
            if(GamePrefs.IsComboOwned(i) == false && config.Combos[i].ComboBuyData.CoinValue() > mostExpensive)
            {
                mostExpensive = config.Combos[i].ComboBuyData.CoinValue();
            }
        }
        return mostExpensive;
    }

    /// <summary>
    /// Skips skills already at max level and returns -1 when every skill is maxed.
    /// </summary>
    private int CheapestSkill()
    {
        ShopSkillConfig config = ShopConfig.Instance.SkillConfig;
        int cheapestSkill = -1;
        for(int i = 0; i < Configs.TotalSkill; i++)
        {
            SkillType type = (SkillType)i;
            if(type.IsMaxLevel()) continue;
            int curSkill = config.GetSkillData(type).BuyData.CoinValue();
            if(cheapestSkill < 0 || curSkill < cheapestSkill)
            {
                cheapestSkill = curSkill;
            }
        }
        return cheapestSkill;
    }

    private int MostExpensiveSkill()
    {
        ShopSkillConfig config = ShopConfig.Instance.SkillConfig;
        int mostExpensive = -1;
        for(int i = 0; i < Configs.TotalSkill - 1; i++)
        {
            SkillType type = (SkillType)i;
            if(type.IsMaxLevel()) continue;
            int curSkill = config.GetSkillData(type).BuyData.CoinValue();
            
            if(curSkill > mostExpensive)
            {
                mostExpensive = curSkill;
            }
        }
        return mostExpensive;
    }

    /// <summary>
    /// Sums the current prices of skills not yet maxed; the result is 0 when none qualify, and the
    /// &gt; 0 check in GetGemPackIndexes then skips it.
    /// </summary>
    private int TotalSkillPrice()
    {
        ShopSkillConfig config = ShopConfig.Instance.SkillConfig;
        int totalSkillPrice = 0;
        for(int i = 0; i < Configs.TotalSkill - 1; i++)
        {
            SkillType type = (SkillType)i;
            if(type.IsMaxLevel()) continue;
            totalSkillPrice += config.GetSkillData(type).BuyData.CoinValue();
        }
        return totalSkillPrice;
    }
#endregion

#region CoinGroup
    private void ConstructCoinGroup()
    {
        int groupIndex = (int)Group.Coin;
        _coinPackIndexes = GetCoinPackIndexes();
        _coinPackIndexes.Sort();
        // After sorting, the fourth and highest slot is replaced with the last coin pack, so that
        // pack always shows; if it was already chosen it already sits in that slot, so no
        // duplicate appears. This relies on the list holding at least four entries, which
        // GetCoinPackIndexes pads it to.
        _coinPackIndexes[3] = _config.CoinPacks.Length - 1;
        _shopBaseButtons[groupIndex] = new ShopBaseButton[_coinPackIndexes.Count];
        for (int i = 0; i < _coinPackIndexes.Count; i++)
        {
            GameObject buttonObj = PrefabFactory.Instance.ShopMiscButton.Create(_groups[groupIndex].transform, false);
            ShopMiscButton miscButton = buttonObj.GetComponent<ShopMiscButton>();
            ShopProduct coinPack = _config.CoinPacks[_coinPackIndexes[i]];
            _shopBaseButtons[groupIndex][i] = miscButton;
            int index = i;
            Callback<bool> callback = (bool success) => 
            { 
                if (success) {
                    // An IAP pack is credited by Manager.OnIAPPurchased; here it only flies to the bar.
                    if (coinPack.BuyData.Type == BuyType.IAP) Messenger.Broadcast<int, Vector3>(EventID.AddCoinPos, coinPack.Value, miscButton.transform.position);
                    else Manager.AddCoinPos(coinPack.Value, miscButton.transform.position);
                    if (coinPack.BuyData.Type == BuyType.IAP)
                    {
                        ShopManager.Instance.FocusMisc(Group.Coin, index);
                    }
                } 
            };
            Callback selectCallback = () => 
            { 
                ShopManager.Inspector.InspectCoinPack(coinPack); 
            };
            miscButton.InitConsumable(coinPack.BuyData, callback, selectCallback, coinPack.Icon, coinPack.Value); 
        }
    }

    /// <summary>
    /// Targets the cheapest thing the player can still buy with coins: the cheaper of the cheapest
    /// unmaxed skill and the cheapest unowned costume piece, falling back to the cheapest booster
    /// when neither exists. With a skill at 300 and no costume piece left, cheapest is 300. Packs
    /// covering that amount, the skill, the costume piece and the cheapest combo follow, without
    /// duplicates.
    /// </summary>
    private List<int> GetCoinPackIndexes()
    {
        List<int> result = new List<int>();
        int cheapestSkill = CheapestSkill();
        int cheapestCostume = CheapestCostume();
        int cheapestCostumeCombo = CheapestCostumeCombo();
        int cheapest = 0;
        if(cheapestCostume < 0 && cheapestSkill < 0)
        {
            cheapest = CheapestBooster();
        }
        else if(cheapestCostume < 0)
        {
            cheapest = cheapestSkill;
        }
        else if(cheapestSkill < 0)
        {
            cheapest = cheapestCostume;
        }
        else
        {
            cheapest = MathHelper.GetMinValue(cheapestSkill, cheapestCostume);
        }
        if(cheapest > 0)
        {
            result.AddIfNotExist(GetCoinPack(cheapest));
        }
        if(cheapestSkill > 0)
        {
            result.AddIfNotExist(GetCoinPack(cheapestSkill));
        }
        if(cheapestCostume > 0)
        {
            result.AddIfNotExist(GetCoinPack(cheapestCostume));
        }
        if(cheapestCostumeCombo > 0)
        {
            result.AddIfNotExist(GetCoinPack(cheapestCostumeCombo));
        }
        int count = 4 - result.Count;
        if(count > 0)
        {
            List<int> extraPacks1 = new List<int>();
            for (int i = 0; i < _config.CoinPacks.Length; i++)
            {
                if (!result.Contains(i) && GamePrefs.Gem >= _config.CoinPacks[i].BuyData.GemValue())
                {
                    extraPacks1.Add(i);
                }
            }
            extraPacks1.Shuffle();

            for (int i = 0; i < count; i++)
            {
                if (i >= extraPacks1.Count)
                {
                    break;
                }
                result.Add(extraPacks1[i]);
            }

            count = 4 - result.Count;
            if (count > 0)
            {
                List<int> extraPacks = new List<int>();
                for(int i = 0; i < _config.CoinPacks.Length; i++)
                {
                    if(!result.Contains(i))
                    {
                        extraPacks.Add(i);
                    }
                }
                extraPacks.Shuffle();
                for(int i = 0; i < count; i++)
                {
                    result.Add(extraPacks[i]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first coin pack whose Value covers coinValue, else the last pack; with values
    /// 100, 500 and 2000, a need of 600 gives index 2.
    /// </summary>
    private int GetCoinPack(int coinValue)
    {
        for(int i = 0; i < _config.CoinPacks.Length; i++)
        {
            if(_config.CoinPacks[i].Value >= coinValue)
            {
                return i;
            }
        }
        return _config.CoinPacks.Length - 1;
    }
#endregion

#region BoosterGroup
    private void InitBoosterInventory()
    {
        // Creates one inventory button per booster under _boosterRoot; only the mana one is kept,
        // so it can be shown or hidden with the special skill's unlock state.
        for (int i = 0; i < BoosterHelper.NumBooster; i++)
        {
            Booster booster = (Booster)i;
            if (booster == Booster.Mana)
            {
                _manaBoosterInventory = CreateBoosterButtonInventory(booster);
            }
            else
            {
                CreateBoosterButtonInventory(booster);
            }
        }

        _manaBoosterInventory.SetActive(GamePrefs.SpecialSkillLevel.IsSkillUnlockUse());
    }

    /// <summary>
    /// Re-syncs the mana booster with the unlock state: the inventory button is shown or hidden,
    /// and the shop button is unlocked once the skill is usable, but this method never locks it
    /// again.
    /// </summary>
    public void RefreshShopBooster()
    {
        _manaBoosterInventory.SetActive(GamePrefs.SpecialSkillLevel.IsSkillUnlockUse());
        if(GamePrefs.SpecialSkillLevel.IsSkillUnlockUse())
        {
            _manaBoosterButton.UnlockItem();
        }
    }

    private GameObject CreateBoosterButtonInventory(Booster type)
    {
        BoosterButton booster = PrefabFactory.Instance.BoosterButton.Create(_boosterRoot).GetComponent<BoosterButton>();
        booster.Init(type);
        booster.transform.SetScaleXY(0.8f);
        return booster.gameObject;
    }

    private void ConstructBoosterGroup()
    {
        int groupIndex = (int)Group.Booster;
        // None is no booster, so the shop has one button per booster, as the inventory has
        // NumBooster.
        int boosterCount = Enum.GetValues(typeof(Booster)).Length - 1;
        // Slot 0 holds the daily reward button and boosters follow at i + 1; FocusGroup relies on
        // the same offset.
        _shopBaseButtons[groupIndex] = new ShopBaseButton[1 + boosterCount];
        _shopBaseButtons[groupIndex][0] = PrefabFactory.Instance.ShopDailyRewardButton.Create(_groups[(int)Group.Booster].transform, false).GetComponent<ShopBaseButton>();
        for(int i = 0; i < boosterCount; i++)
        {
            Booster boosterType = (Booster)i;
            GameObject obj = CreateBoosterButton(boosterType);
            if (boosterType == Booster.Mana)
            {
                _manaBoosterButton = obj.GetComponent<ShopMiscButton>();
            }
            _shopBaseButtons[groupIndex][i + 1] = obj.GetComponent<ShopBaseButton>();
        }
        // The mana button starts locked until the special skill is usable, and RefreshShopBooster
        // unlocks it later.
        if (!GamePrefs.SpecialSkillLevel.IsSkillUnlockUse())
        {
            _manaBoosterButton.LockItem();
        }
    }

    private GameObject CreateBoosterButton(Booster type)
    {
        GameObject button = PrefabFactory.Instance.ShopMiscButton.Create(_groups[(int)Group.Booster].transform, false);

        BuyData buyData = _config.GetBoosterBuyData(type);
        // A successful purchase grants one booster of this type, animated from the button's
        // position.
        Callback<bool> callback = (success) => { if (success) { Manager.AddBoosterPos(1, type, button.transform.position); } };
        Callback selectCallback = () => { ShopManager.Inspector.InspectBooster(type); };

        button.GetComponent<ShopMiscButton>().Init(buyData, callback, selectCallback, SpriteFactory.Instance.IconBooster(type));

        return button;
    }
#endregion

#region MiscGroup
    private void ConstructMiscGroup()
    {
        int groupIndex = (int)Group.Misc;
        // Four one-time unlocks: each one sets its GamePrefs flag on purchase, and the flag's
        // current value is passed in so items already bought show as purchased.
        _shopBaseButtons[groupIndex] = new ShopBaseButton[4];
        _shopBaseButtons[groupIndex][0] = CreateNonConsumableButton(() => { GamePrefs.NoEnforcedAds = true; }, Configs.TextInspectEnforceAdsTitle, Configs.TextInspectEnforceAdsContent, _config.RemoveEnforceAds, GamePrefs.NoEnforcedAds);
        _shopBaseButtons[groupIndex][1] = CreateNonConsumableButton(() => { GamePrefs.NoVideoAdsChest = true; }, Configs.TextInspectAdsChestTitle, Configs.TextInspectAdsChestContent, _config.RemoveAdsChest, GamePrefs.NoVideoAdsChest);
        _shopBaseButtons[groupIndex][2] = CreateNonConsumableButton(() => { GamePrefs.FreeContinue = true; }, Configs.TextInspectFreeCheckpointTitle, Configs.TextInspectFreeCheckpointContent, _config.FreeContinueCheckpoint, GamePrefs.FreeContinue);
        _shopBaseButtons[groupIndex][3] = CreateNonConsumableButton(() => { GamePrefs.DoubleCoin = true; }, Configs.TextInspectDoubleCoinTitle, Configs.TextInspectDoubleCoinContent, _config.DoubleCoinEndGame, GamePrefs.DoubleCoin);
    }

    private ShopBaseButton CreateNonConsumableButton(Callback onBuySuccess, string inspectTitle, string inspectContent, ShopProduct product, bool startValue)
    {
        GameObject button = PrefabFactory.Instance.ShopMiscButton.Create(_groups[(int)Group.Misc].transform, false);

        Callback<bool> buyCallback = (success) => { if(success) { onBuySuccess.SafeInvoke(); } };
        Callback selectCallback = () => { ShopManager.Inspector.InspectMisc(inspectTitle, inspectContent); };

        button.GetComponent<ShopMiscButton>().InitNonConsumable(product.BuyData, buyCallback, selectCallback, product.Icon, startValue);

        return button.GetComponent<ShopBaseButton>();
    }
#endregion

#region SpecialOffer
    private void ConstructSpecialOfferGroup()
    {
        int groupIndex = (int)Group.SpecialOffer;
        _shopBaseButtons[groupIndex] = new ShopBaseButton[1];
        _shopBaseButtons[groupIndex][0] = PrefabFactory.Instance.ShopOfferButton.CreateLocal(_groups[groupIndex].transform).GetComponent<ShopBaseButton>();
    }
#endregion

#region StarPack
    /// <summary>
    /// At max player level, each star button's buy button is replaced by a max-level marker; the
    /// level argument is ignored and PCInfo is read instead.
    /// </summary>
    private void OnPlayerLevelChanged(int unused)
    {
        int groupIndex = (int)Group.Star;
        if (PCInfo.IsMaxLevel)
        {
            for (int i = 0; i < _shopBaseButtons[groupIndex].Length; i++)
            {
                Destroy(_shopBaseButtons[groupIndex][i].GetComponentInChildren<ShopBuyButton>().gameObject);
                PrefabFactory.Instance.ShopMaxLevelObj.CreateLocal(_shopBaseButtons[groupIndex][i].transform);
            }
        }
    }

    private void ConstructStarGroup()
    {
        int groupIndex = (int)Group.Star;
        List<int> starPackIndexes = GetStarPackIndexes();
        starPackIndexes.Sort();
        // As with coins, the highest slot becomes the last star pack, which relies on the list
        // holding four entries.
        starPackIndexes[3] = _config.StarPacks.Length - 1;
        _shopBaseButtons[groupIndex] = new ShopBaseButton[starPackIndexes.Count];
        for (int i = 0; i < starPackIndexes.Count; i++)
        {
            GameObject buttonObj = PrefabFactory.Instance.ShopMiscButton.Create(_groups[(int)Group.Star].transform, false);
            ShopMiscButton miscButton = buttonObj.GetComponent<ShopMiscButton>();
            ShopProduct starPack = _config.StarPacks[starPackIndexes[i]];
            _shopBaseButtons[groupIndex][i] = miscButton;
            int index = i;
            Callback<bool> callback = (success) =>
            {
                if (success)
                {
                    if (starPack.BuyData.Type != BuyType.IAP) PCInfo.AddStar(starPack.Value); // IAP: credited by Manager.OnIAPPurchased
                    // Level-up is checked after every successful star purchase, IAP included.
                    StageSelection.Instance.CheckLevelUp();
                    if(starPack.BuyData.Type == BuyType.IAP)
                    {                        
                        ShopManager.Instance.FocusMisc(Group.Star, index);
                    }
                }
            };
            Callback selectCallback = () => { ShopManager.Inspector.InspectStarPack(starPack); };
            miscButton.InitConsumable(starPack.BuyData, callback, selectCallback, starPack.Icon, starPack.Value);
        }
        // Applies the max-level state once at build time, for a player who is already at max
        // level.
        OnPlayerLevelChanged(0);

    }

    /// <summary>
    /// Targets one pack for each star amount that PCInfo.TotalStarToLevelUp returns for 1 through
    /// 4, without duplicates, and then pads the list to four.
    /// </summary>
    private List<int> GetStarPackIndexes()
    {
        List<int> result = new List<int>(); // 星星最高等级是4
        // 计算符合星星要求的礼包
        for (int i = 1; i <= 4; i++)
        {
            result.AddIfNotExist(GetStarPack(PCInfo.TotalStarToLevelUp(i)));
        }
        // 如果比如计算出来的每个星星礼包不够4个，则亲把剩下的几个从最后四个中剩下的随机获取的填充到4个，只有当最后四个里面有和之间计算出来的结果重合时，才会出现这种状况
        int count = 4 - result.Count;
        if (count > 0)
        {
            // The list is not sorted yet, so this is the index added last, and the first padding
            // pass only looks at affordable packs from that index up.
            int lastValue = result.Count > 0 ? result[result.Count - 1] : 0;
            List<int> extraPacks = new List<int>();
            for (int i = lastValue; i < _config.StarPacks.Length; i++)
            {
                if (!result.Contains(i) && GamePrefs.Gem >= _config.StarPacks[i].BuyData.GemValue())
                {
                    extraPacks.Add(i);
                }
            }
            extraPacks.Shuffle();

            for (int i = 0; i < count; i++)
            {
                if (i >= extraPacks.Count)
                {
                    break;
                }
                result.Add(extraPacks[i]);
            }

            count = 4 - result.Count;
            if (count > 0)
            {
                List<int> extraPacks2 = new List<int>();
                for (int i = _config.StarPacks.Length - 4; i < _config.StarPacks.Length; i++)
                {
                    if (!result.Contains(i))
                    {
                        extraPacks2.Add(i);
                    }
                }
                extraPacks2.Shuffle();

                for (int i = 0; i < count; i++)
                {
                    result.Add(extraPacks2[i]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first star pack whose Value reaches star, else the last pack.
    /// </summary>
    private int GetStarPack(int star)
    {
        for (int i = 0; i < _config.StarPacks.Length; i++)
        {
            if (_config.StarPacks[i].Value >= star)
            {
                return i;
            }
        }
        return _config.StarPacks.Length - 1;
    }
#endregion
}
