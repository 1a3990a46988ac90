/*
 * Checks in-app purchases against StoreStandIn: a purchase is refused unless ApproveNextPurchase
 * was called first. Balance snapshots gems, coins and stars before and after each purchase, so a
 * refusal must change nothing and an approval must add exactly the pack's value. Buttons are
 * driven directly, or through the shop's misc tab, whose groups sit at fixed child indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests : MenuScene
{
    /// <summary>
    /// The nine consumables the store must list as purchasable after launch.
    /// </summary>
    private static readonly string[] Products =
    {
        ProductID.GemPackage1, ProductID.GemPackage2, ProductID.GemPackage3, ProductID.GemPackage4, ProductID.GemPackage5,
        ProductID.GemPackage6, ProductID.GemPackage7, ProductID.CoinPackage1, ProductID.StarPackage1
    };

    private static ShopMiscConfig Shop
    {
        get { return SingletonScriptableObject<ShopConfig>.Instance.MiscConfig; }
    }

    /// <summary>
    /// Gems, coins, and the stars gained in all (those spent on levels included).
    /// </summary>
    private static int[] Balance()
    {
        // Stars spent on level-ups are added back, e.g. at level 3 it adds ExpToNextLevel(1) and
        // ExpToNextLevel(2), so a star purchase that triggers a level-up still shows as a gain.
        int stars = GamePrefs.Star;
        for (int level = 1; level < GamePrefs.PlayerLevel; level++)
        {
            stars += PCInfo.ExpToNextLevel(level);
        }
        return new[] { GamePrefs.Gem, GamePrefs.Coin, stars };
    }

    private static int LoadingSpinners(ShopBuyButton button)
    {
        // Counts the parent's children other than the button itself, so a loading spinner added
        // beside the button counts as 1.
        return button.transform.parent.childCount - 1;
    }

    private static Transform OpenShopMiscGroup(ShopMisc.Group group)
    {
        OpenMap();
        Selection.GoToShop();
        EngineLoop.Run(0.5f);
        Click(Find<Button>("MiscTab"));
        EngineLoop.Run(0.5f);
        // Groups sit at odd child indices: group value 0 is child 1, value 1 is child 3.
        return ShopManager.Instance.transform.Find("ScrollView/Viewport/MiscContent").GetChild(2 * (int)group + 1);
    }

    [Fact]
    public void StoreStartsAtLaunchWithTheNineConsumablesOnSale()
    {
        int initialized = 0;
        // Subscribed before Boot, so the broadcast sent during startup is counted.
        Messenger.AddListener(EventID.IAPInitialized, () => initialized++);

        Boot();

        Assert.Equal(1, initialized);
        Assert.All(Products, id => Assert.True(IAPStoreListener.Instance.GetProduct(id).availableToPurchase));
    }

    [Fact]
    public void IAPButtonShowsTheDollarPriceWhenTheStoreGivesNone()
    {
        Boot();
        ShopBuyButton button = CreateBuyButton();

        button.Init(Shop.GemPacks[2].BuyData, success => { });

        Assert.Equal("$4.99", button.Text.text);
        Assert.False(button.Icon.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void PackRefusedByTheStoreCreditsNothingAndTheButtonReportsTheFailure()
    {
        Boot();
        ShopBuyButton button = CreateBuyButton();
        var results = new List<bool>();
        button.Init(Shop.GemPacks[0].BuyData, results.Add);
        int[] before = Balance();

        // With no approval queued, the store refuses this purchase; two frames let the refusal
        // come back.
        button.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, LoadingSpinners(button));
        EngineLoop.Frame();
        EngineLoop.Frame();

        Assert.Equal(new[] { false }, results);
        Assert.Equal(0, LoadingSpinners(button));
        Assert.Equal(before, Balance());
    }

    [Theory]
    [InlineData("gempackage3", 0)]
    [InlineData("coinpackage1", 1)]
    [InlineData("starpackage1", 2)]
    public void PackLetThroughByTheStoreIsCreditedOnceAndSavedAtOnce(string productId, int currency)
    {
        Boot();
        // Single requires exactly one pack across the three lists to have this id.
        ShopProduct pack = Shop.GemPacks.Concat(Shop.CoinPacks).Concat(Shop.StarPacks).Single(p => p.BuyData.ProductID == productId);
        ShopBuyButton button = CreateBuyButton();
        var results = new List<bool>();
        button.Init(pack.BuyData, results.Add);
        int[] expected = Balance();
        expected[currency] += pack.Value;

        StoreStandIn.ApproveNextPurchase();
        button.GetComponent<Button>().onClick.Invoke();
        EngineLoop.Frame();
        EngineLoop.Frame();

        Assert.Equal(new[] { true }, results);
        Assert.Equal(expected, Balance());
        // Restarting without a quit still finds the credit, so the purchase was saved when it
        // happened.
        Relaunch(quit: false);
        Assert.Equal(expected, Balance());
    }

    [Fact]
    public void PurchaseOfAnUnknownProductCreditsNothing()
    {
        Boot();
        int[] before = Balance();

        Messenger.Broadcast(EventID.IAPPurchased, "removeads");

        Assert.Equal(before, Balance());
    }

    [Theory]
    [InlineData(ShopMisc.Group.Gem, 0)]
    [InlineData(ShopMisc.Group.Coin, 1)]
    [InlineData(ShopMisc.Group.Star, 2)]
    public void StorePackBoughtFromItsShopGroupIsCreditedOnce(ShopMisc.Group group, int currency)
    {
        Boot();
        Transform packs = OpenShopMiscGroup(group);
        // The first pack whose price starts with "$" is one sold for real money.
        Transform pack = Enumerable.Range(0, packs.childCount).Select(packs.GetChild)
            .First(item => item.GetComponentInChildren<ShopBuyButton>().Text.text.StartsWith("$"));
        // Commas are stripped so that, for example, "1,200" parses as 1200.
        int value = int.Parse(pack.Find("Icon").GetComponentInChildren<Text>().text.Replace(",", ""));
        int before = Balance()[currency];

        StoreStandIn.ApproveNextPurchase();
        Buy(pack);

        Assert.Equal(before + value, Balance()[currency]);
    }

    [Theory]
    [InlineData(0, 200)]
    [InlineData(1, 150)]
    [InlineData(2, 250)]
    [InlineData(3, 300)]
    public void NonConsumableBoughtInTheShopSetsItsFlagForGoodAndShowsPurchased(int index, int price)
    {
        Func<bool>[] flags = { () => GamePrefs.NoEnforcedAds, () => GamePrefs.NoVideoAdsChest, () => GamePrefs.FreeContinue, () => GamePrefs.DoubleCoin };
        Boot();
        GamePrefs.Gem = 1000;
        Transform item = OpenShopMiscGroup(ShopMisc.Group.Misc).GetChild(index);

        Buy(item);

        Assert.True(flags[index]());
        Assert.Equal(1000 - price, GamePrefs.Gem);
        // After purchase the buy button is removed and the item reads "Purchased".
        Assert.Null(item.GetComponentInChildren<ShopBuyButton>());
        Assert.Equal("Purchased", item.GetComponentInChildren<Text>().text);
        Relaunch();
        Assert.True(flags[index]());
    }
}
