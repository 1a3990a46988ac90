/*
 * Tests the in-stage shop truck end to end. Each test plays a stage with the truck ahead of the
 * hero and sets his lost HP and coins, then walks him into the truck. It then presses the shop
 * popup's buttons and checks coins, gems, HP and button states. WalkIntoTruck must run first in
 * every test, because it fills _hero and registers the missing-coin popup prefab. Ad buttons
 * behave as "no ad ready" unless AdsStandIn.MakeReady runs before they are pressed.
 */
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;

public class TruckTests : FieldScene
{
    private Player _hero;

    /// <summary>
    /// Adds a named child under parent, keeping local transform values because worldPositionStays
    /// is false, and returns the new component. Part names matter because the tests look parts up
    /// with transform.Find.
    /// </summary>
    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The popup selling the missing coins for gems, as its prefab holds it.
    /// </summary>
    private static void SetBuyMissingCoinPopup()
    {
        GameObject prefab = EngineLoop.CreatePrefab("BuyMissingCoinPopup");
        prefab.AddComponent<RectTransform>();
        Button buy = Child<Button>(prefab, "Buy");
        ShopBuyButton buyButton = buy.gameObject.AddComponent<ShopBuyButton>();
        // The tests later find Coin, Buy and Close by these exact names, so renaming a child
        // breaks those lookups.
        Set(buyButton, "_icon", Child<Image>(Child<RectTransform>(buy.gameObject, "IconFrame").gameObject, "Icon"), "_text", Child<Text>(buy.gameObject, "Price"));
        Set(prefab.AddComponent<BuyMissingCoinPopup>(), "_txtCoin", Child<Text>(prefab, "Coin"), "_buyButton", buyButton, "_btnClose", Child<Button>(prefab, "Close"));
        // The second test expects this popup to appear after an HP purchase it can't afford, so
        // the prefab has to be on the factory first.
        SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_buyMissingCoinPopup", prefab);
    }

    /// <summary>
    /// Plays the stage with the shop truck ahead, hurts the hero, and walks him into the truck until its shop opens.
    /// </summary>
    private ShopInGamePopup WalkIntoTruck(int hurt, int coins)
    {
        // The truck body, 2 by 2 at (3, 0), is added in the stage setup callback so it already
        // exists when the hero spawns.
        _hero = Play(areas => StageScene.Body("Truck", "Default", new Vector2(2, 2), new Vector3(3, 0), typeof(Animator), typeof(ShopInGameTruck)).SetActive(true));
        SetBuyMissingCoinPopup();
        // HP and coins are set after Play, once the hero exists. A hurt of 0 leaves nothing lost,
        // which the special-ad test relies on.
        _hero.Hp -= hurt;
        GamePrefs.Coin = coins;
        // Holding Right for one second walks the hero into the truck. The extra second after
        // release gives the popup time to open before it is looked up.
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(1f);
        StageScene.Release(ControlButtonType.Right);
        EngineLoop.Run(1f);
        return Object.FindObjectOfType<ShopInGamePopup>();
    }

    [Fact]
    public void TruckOpensItsShopWhenTheHeroWalksInAndSellsHpForCoinsThenLetsHimGoOn()
    {
        // The hero has lost 60 HP and holds 500 coins, and the coin assertion below assumes that
        // covers hp.Price.
        ShopInGamePopup popup = WalkIntoTruck(60, 500);
        ShopInGameItem hp = ShopInGameConfig.Instance.HPItem(60);
        int before = _hero.Hp;

        Assert.NotNull(popup);
        Assert.Equal(hp.Price.ToString(), popup.txtHPPrice.text);
        Assert.False(_hero.ControlEnabled);
        popup.btnPurchaseHP.onClick.Invoke();
        Assert.Equal(500 - hp.Price, GamePrefs.Coin);
        Assert.False(popup.btnPurchaseHP.interactable);
        // HP is unchanged right after paying and rises by hp.Value only once 1.3 seconds have run.
        Assert.Equal(before, _hero.Hp);
        EngineLoop.Run(1.3f);
        Assert.Equal(before + hp.Value, _hero.Hp);

        popup.btnClose.onClick.Invoke();
        EngineLoop.Run(0.5f);
        Assert.True(popup == null);
        Assert.True(_hero.ControlEnabled);
        // Once the shop is closed the truck's collider is off, so walking on doesn't reopen the
        // shop.
        Assert.False(Object.FindObjectOfType<ShopInGameTruck>().GetComponent<Collider2D>().enabled);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ShortOfCoinsTheHpBuyOffersTheMissingCoinsForGemsAndBuysOnlyOnceThosePaid(bool payGems)
    {
        // With only 30 coins the purchase can't be paid, so it opens the missing-coin offer
        // instead.
        ShopInGamePopup popup = WalkIntoTruck(60, 30);
        ShopInGameItem hp = ShopInGameConfig.Instance.HPItem(60);
        GamePrefs.Gem = 10;
        int before = _hero.Hp;
        int missing = hp.Price - 30;

        popup.btnPurchaseHP.onClick.Invoke();
        EngineLoop.Run(0.5f);
        BuyMissingCoinPopup offer = Object.FindObjectOfType<BuyMissingCoinPopup>();
        Assert.Equal(missing.ToPriceString(), offer.transform.Find("Coin").GetComponent<Text>().text);
        Assert.Equal(30, GamePrefs.Coin);
        (payGems ? offer.transform.Find("Buy") : offer.transform.Find("Close")).GetComponent<Button>().onClick.Invoke();
        EngineLoop.Run(1.6f);

        Assert.True(offer == null);
        // Gems spent are ceil(missing / CoinsPerGem). If missing were 70 and CoinsPerGem 50, then
        // ceil(1.4) = 2 and gems go from 10 to 8.
        Assert.Equal(payGems ? 10 - Mathf.CeilToInt(missing / (float)Configs.CoinsPerGem) : 10, GamePrefs.Gem);
        // After paying with gems, coins end at 0 because the purchase takes the whole price.
        Assert.Equal(payGems ? 0 : 30, GamePrefs.Coin);
        Assert.Equal(payGems ? before + hp.Value : before, _hero.Hp);
        Assert.Equal(!payGems, popup.btnPurchaseHP.interactable);
    }

    [Theory]
    [InlineData(false, 0)]
    [InlineData(true, 50)]
    public void WatchAdButtonPaysTheStagesAdCoinsOnlyForAWatchedAd(bool adReady, int paid)
    {
        ShopInGamePopup popup = WalkIntoTruck(60, 100);
        // Without MakeReady no ad plays. The test then expects a MessagePopup, no coins and the
        // button still usable.
        if (adReady)
            AdsStandIn.MakeReady(Configs.UnityRewardedVideoID, ShowResult.Finished);

        popup.btnWatchAds.onClick.Invoke();
        EngineLoop.Run(0.5f);

        Assert.Equal(100 + paid, GamePrefs.Coin);
        Assert.Equal(!adReady, popup.btnWatchAds.interactable);
        Assert.Equal(!adReady, Object.FindObjectOfType<MessagePopup>() != null);
    }

    [Fact]
    public void WithNothingLostTheSpecialAdPaysTheStagesAdGemsOnce()
    {
        // Nothing is lost here, so only the special-ad root shows, while the regular ad and HP
        // rows stay hidden.
        ShopInGamePopup popup = WalkIntoTruck(0, 100);
        int gems = GamePrefs.Gem;
        AdsStandIn.MakeReady(Configs.UnityRewardedVideoID, ShowResult.Finished);

        Assert.False(popup.rootAds.activeSelf);
        Assert.True(popup.rootSpecialAds.activeSelf);
        Assert.False(popup.rootHP.activeSelf);
        popup.btnSpecialWatchAds.onClick.Invoke();
        EngineLoop.Run(0.5f);

        // The gem reward comes from the stage data for (1, 1).
        Assert.Equal(gems + ShopInGameConfig.Instance.GetShopInGameStageData(1, 1).AdsGem, GamePrefs.Gem);
        Assert.False(popup.btnSpecialWatchAds.interactable);
    }
}
