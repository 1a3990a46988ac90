/*
 * Drives the menu shop through its UI and checks both the saved GamePrefs and what the buttons
 * show. Each test boots the game, seeds coins, gems, levels, flags or offer and daily-reward
 * times, then opens the map or a shop tab. It then clicks or buys through the generated buttons,
 * using the inherited Boot, OpenMap, Click, Buy and Find. EngineLoop.Run advances simulated time
 * so tab switches, popups and countdowns settle before asserting. The private helpers find items
 * by their place in the shop hierarchy under ScrollView/Viewport, so they depend on the order in
 * which the shop builds its children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests : MenuScene
{
    /// <summary>
    /// Looks up one tab's content (SkillContent, CostumeContent, MiscContent) by path under the
    /// shop instance, so a renamed node makes it return null.
    /// </summary>
    private static Transform Content(string name)
    {
        return ShopManager.Instance.transform.Find("ScrollView/Viewport/" + name);
    }

    private static ShopCostumeButton CostumeButton(ShopCostume.Type type, int index)
    {
        // The costume content alternates a header and a row for each costume type, so type value t
        // maps to child 2t+1 (value 1 gives child 3). Within the row, buttons follow
        // Configs.CostumeOrder rather than enum order. Any index, even a hat or shirt one, is
        // looked up as a CostumeType.
        return Content("CostumeContent").GetChild(2 * (int)type + 1).GetChild(Array.IndexOf(Configs.CostumeOrder, (CostumeType)index))
            .GetComponent<ShopCostumeButton>();
    }

    private static ShopSkillButton SkillButton(SkillType skill)
    {
        // All skill buttons sit in the first row, positioned by SkillType value.
        return Content("SkillContent").GetChild(0).GetChild((int)skill).GetComponent<ShopSkillButton>();
    }

    private static Transform MiscGroup(ShopMisc.Group group)
    {
        // Misc groups use the same header-then-row layout as costumes, so group value g is child
        // 2g+1.
        return Content("MiscContent").GetChild(2 * (int)group + 1);
    }

    private static string ActionText(Component button)
    {
        // Returns the first Text whose parent's name starts with "Action" (the instantiated
        // "Action(Clone)"), or null when the button shows no such label.
        foreach (Text text in button.GetComponentsInChildren<Text>())
            if (text.transform.parent.name.StartsWith("Action"))
                return text.text;
        return null;
    }

    private static Text[] StatsRow(string root, int row)
    {
        // Takes the row-th child of a stats list in the inspector panel; each row holds Title,
        // Base and Plus texts.
        Transform stats = ShopManager.Inspector.transform.Find(root).GetChild(row);
        // Returned in Title, Base, Plus order, so the asserts compare against arrays like {
        // "Combo", "3", "+1" }.
        return new[] { stats.Find("Title").GetComponent<Text>(), stats.Find("Base").GetComponent<Text>(), stats.Find("Plus").GetComponent<Text>() };
    }

    /// <summary>
    /// Opens the map, goes to the shop page and picks the tab.
    /// </summary>
    private static void OpenShop(string tab)
    {
        // The map must be open before Selection can page to the shop; each half-second run lets
        // the page and tab transitions finish before the next step.
        OpenMap();
        Selection.GoToShop();
        EngineLoop.Run(0.5f);
        Click(Find<Button>(tab));
        EngineLoop.Run(0.5f);
    }

    [Fact]
    public void ShopOpensOnTheSkillTabSwitchesTabsAndFocusesTheClickedItem()
    {
        Boot();
        // Set before OpenMap so the map's shop button is built for this state.
        GamePrefs.UnlockShop = 2;
        OpenMap();

        // Entering through the map button, rather than OpenShop, checks the default tab: skills
        // shown, costumes hidden.
        Click(Find<ShopButton>("ShopButton"));
        EngineLoop.Run(0.5f);
        Assert.True(Content("SkillContent").gameObject.activeSelf);
        Assert.False(Content("CostumeContent").gameObject.activeSelf);
        Click(Find<Button>("CostumeTab"));
        EngineLoop.Run(0.5f);

        Assert.False(Content("SkillContent").gameObject.activeSelf);
        // Switching tabs also swaps which content the scroll rect drives, not just which one is
        // active.
        Assert.Same(Content("CostumeContent"), ShopManager.Instance.ScrollRect.content);
        // On the costume tab the preview is scaled to 1.8 on x, compared to three decimals.
        Assert.Equal(1.8f, ShopManager.PreviewManager.transform.localScale.x, 3);
        Click(CostumeButton(ShopCostume.Type.Hat, 1));
        // Clicking an item instantiates a Focus marker as the button's first child.
        Transform focus = CostumeButton(ShopCostume.Type.Hat, 1).transform.GetChild(0);
        Assert.Equal("Focus(Clone)", focus.name);
        Assert.True(focus.gameObject.activeSelf);
        // A click on the shop background with no event data clears the focus, hiding the marker
        // rather than destroying it.
        ShopManager.Instance.OnPointerClick(null);
        Assert.False(focus.gameObject.activeSelf);
    }

    [Fact]
    public void ACostumeGotElsewhereIsShownInTheShopBoughtAndWornWithoutAPrice()
    {
        Boot();
        GamePrefs.Coin = 5000;
        OpenMap();

        // Called from the map, not the shop page: it must switch to page 0, open the costume tab
        // and buy the combo.
        ShopManager.Instance.FocusAndBuyCostume(CostumeType.Zebra);
        EngineLoop.Run(1f);

        Assert.Equal(0, Selection.PageIndex);
        Assert.True(Content("CostumeContent").gameObject.activeSelf);
        Assert.True(GamePrefs.IsComboOwned((int)CostumeType.Zebra));
        // Wearing a combo sets the shirt index to the combo's value.
        Assert.Equal((int)CostumeType.Zebra, GamePrefs.PlayerShirtIndex);
        Assert.Equal("Equipped", ActionText(CostumeButton(ShopCostume.Type.Combo, (int)CostumeType.Zebra)));
        // The balance is unchanged at 5000, so this path takes no price.
        Assert.Equal(5000, GamePrefs.Coin);
    }

    [Theory]
    [InlineData(ShopCostume.Type.Hat, 1, 450, 0)]
    [InlineData(ShopCostume.Type.Shirt, 12, 0, 170)]
    [InlineData(ShopCostume.Type.Combo, 11, 0, 248)]
    public void BuyingACostumeTakesItsCoinOrGemPriceAndWearsIt(ShopCostume.Type type, int index, int coins, int gems)
    {
        Boot();
        GamePrefs.Coin = 1000;
        GamePrefs.Gem = 300;
        OpenShop("CostumeTab");

        Buy(CostumeButton(type, index));

        Assert.Equal(1000 - coins, GamePrefs.Coin);
        Assert.Equal(300 - gems, GamePrefs.Gem);
        // A combo owns and wears both hat and shirt at its index. For the shirt row,
        // IsHatOwned(12) is false and the hat index stays 0.
        Assert.Equal(type != ShopCostume.Type.Shirt, GamePrefs.IsHatOwned(index));
        Assert.Equal(type != ShopCostume.Type.Hat, GamePrefs.IsShirtOwned(index));
        Assert.Equal(type != ShopCostume.Type.Shirt ? index : 0, GamePrefs.PlayerHatIndex);
        Assert.Equal(type != ShopCostume.Type.Hat ? index : 0, GamePrefs.PlayerShirtIndex);
        Assert.Equal("Equipped", ActionText(CostumeButton(type, index)));
        // Every successful costume purchase leaves an unlock popup in the scene.
        Assert.NotNull(Object.FindObjectOfType<ShopUnlockPopup>());
    }

    [Fact]
    public void AnOwnedCostumeIsWornWithItsEquipButton()
    {
        Boot();
        GamePrefs.PurchaseHat(2);
        GamePrefs.PurchaseHat(3);
        // Hat 3 starts worn, so hat 2 shows Equip and clicking it must move the Equipped label
        // over.
        GamePrefs.PlayerHatIndex = 3;
        OpenShop("CostumeTab");
        Assert.Equal("Equip", ActionText(CostumeButton(ShopCostume.Type.Hat, 2)));

        Click(CostumeButton(ShopCostume.Type.Hat, 2).transform.Find("Action(Clone)"));

        Assert.Equal(2, GamePrefs.PlayerHatIndex);
        Assert.Equal("Equipped", ActionText(CostumeButton(ShopCostume.Type.Hat, 2)));
        Assert.Equal("Equip", ActionText(CostumeButton(ShopCostume.Type.Hat, 3)));
    }

    [Fact]
    public void ACostumeNoLongerOwnedGetsItsBuyButtonBack()
    {
        Boot();
        GamePrefs.PurchaseHat(2);
        GamePrefs.PurchaseHat(3);
        OpenShop("CostumeTab");
        // Ownership is dropped in the game data behind the shop's back; the shop only notices on
        // its next refresh.
        GameDataManager.GameData.SetHat(2, 0);

        // Equipping another hat triggers that refresh, which puts back hat 2's buy button and
        // hides its action label.
        Click(CostumeButton(ShopCostume.Type.Hat, 3).transform.Find("Action(Clone)"));

        Assert.NotNull(CostumeButton(ShopCostume.Type.Hat, 2).GetComponentInChildren<ShopBuyButton>());
        Assert.False(CostumeButton(ShopCostume.Type.Hat, 2).transform.Find("Action(Clone)").gameObject.activeSelf);
    }

    [Fact]
    public void TooFewCoinsForACostumeIsRefusedAndTheShopShowsACoinPackThatCoversIt()
    {
        Boot();
        // 100 coins is below the 450 price of hat 1, so the purchase is refused.
        GamePrefs.Coin = 100;
        OpenShop("CostumeTab");

        Buy(CostumeButton(ShopCostume.Type.Hat, 1));

        Assert.Equal(100, GamePrefs.Coin);
        Assert.False(GamePrefs.IsHatOwned(1));
        Assert.True(Content("MiscContent").gameObject.activeSelf);
        // The shop moves to the misc tab and inspects the first coin pack that covers the
        // shortfall, named "Coin pack 2" here.
        Assert.Equal("Coin pack 2", ShopManager.Inspector.transform.Find("Misc/Title").GetComponent<Text>().text);
    }

    [Fact]
    public void UpgradingASkillRaisesItsLevelShowsThePopupAndCreditsTheMissionWhenItCloses()
    {
        Boot();
        GamePrefs.Coin = 1000;
        GamePrefs.SkillUnlockNewFlags = 63;
        OpenShop("SkillTab");
        Mission mission = StartMission(MiscTarget.UpgradeSkill);
        Sprite[] frames = SingletonScriptableObject<SpriteFactory>.Instance.Frames;
        // Fresh sprites let the popup's before and after frames be matched by reference: frames[0]
        // for level 1, frames[1] for level 2.
        for (int i = 0; i < frames.Length; i++)
            frames[i] = new Sprite();

        Buy(SkillButton(SkillType.AirAttack));

        Assert.Equal(2, GamePrefs.AirAttackLevel);
        // Going from level 1 to 2 costs 500 of the 1000 coins.
        Assert.Equal(500, GamePrefs.Coin);
        ShopUnlockPopup popup = Object.FindObjectOfType<ShopUnlockPopup>();
        Assert.Same(frames[0], popup.transform.Find("BeforeFrame").GetComponent<Image>().sprite);
        Assert.Same(frames[1], popup.transform.Find("AfterFrame").GetComponent<Image>().sprite);
        // The mission is not credited at purchase; it counts only after the popup is dismissed and
        // its 2.5 seconds of closing have run.
        Assert.Equal(0, mission.Count);
        Click(popup.transform.Find("Background"));
        EngineLoop.Run(2.5f);

        Assert.Equal(1, mission.Count);
        Assert.Null(Object.FindObjectOfType<ShopUnlockPopup>());
        Assert.Equal("Lv.2", SkillButton(SkillType.AirAttack).transform.Find("Level/Text").GetComponent<Text>().text);
    }

    [Theory]
    [InlineData(SkillType.AirAttack, 3, 1, "MaxLevel(Clone)")]
    [InlineData(SkillType.DoubleJump, 0, 1, "Lock(Clone)")]
    [InlineData(SkillType.DoubleJump, 0, 2, "ShopBuyButton(Clone)")]
    [InlineData(SkillType.GroundAttack, 4, 1, "ShopBuyButton(Clone)")]
    public void ASkillIsLockedBelowItsPlayerLevelBuyableBelowItsMaxAndStopsAtMax(SkillType skill, int level, int playerLevel, string shown)
    {
        Boot();
        GamePrefs.PlayerLevel = playerLevel;
        // Sets the static GamePrefs property named after the skill, such as AirAttackLevel, so
        // each SkillType used needs a matching property.
        typeof(GamePrefs).GetProperty(skill + "Level").SetValue(null, level);

        OpenShop("SkillTab");

        Transform button = SkillButton(skill).transform;
        Assert.NotNull(button.Find(shown));
        // Exactly one of the three state markers may exist on the button; any other present fails
        // the test.
        foreach (string other in new[] { "MaxLevel(Clone)", "Lock(Clone)", "ShopBuyButton(Clone)" })
            Assert.True(other == shown || button.Find(other) == null);
    }

    [Fact]
    public void SelectingASkillOrACostumeInspectsItsStatsAndWhatTheNextOneAdds()
    {
        Boot();
        GamePrefs.SkillUnlockNewFlags = 63;
        OpenShop("SkillTab");

        Click(SkillButton(SkillType.GroundAttack));
        // The inspector shows the current level, with row 2 listing the stat, its base value and
        // what the next level adds.
        Assert.Equal("LEVEL 1", ShopManager.Inspector.transform.Find("Skill/Level").GetComponent<Text>().text);
        Text[] combo = StatsRow("Skill/Stats", 2);
        Assert.Equal(new[] { "Combo", "3", "+1" }, new[] { combo[0].text, combo[1].text, combo[2].text });
        Assert.True(combo[2].gameObject.activeSelf);
        Click(Find<Button>("CostumeTab"));
        // Costume-tab clicks go straight after the tab click with no wait, so inspection does not
        // depend on the tab transition.
        Click(CostumeButton(ShopCostume.Type.Hat, 3));

        Text[] damage = StatsRow("Costume", 2);
        Assert.Equal(new[] { "Damage", "10", "+2" }, new[] { damage[0].text, damage[1].text, damage[2].text });
        // Inspecting a costume hides the skill section of the inspector.
        Assert.False(ShopManager.Inspector.transform.Find("Skill").gameObject.activeSelf);
    }

    [Fact]
    public void SelectingASkillPreviewsItsNextLevelAndACostumeIsTriedOnUntilUnfocused()
    {
        Boot();
        GamePrefs.SkillUnlockNewFlags = 63;
        var hat = new Sprite();
        // Replaces skin 3's hat sprite so the preview's renderer can be matched by reference.
        SetField(SingletonScriptableObject<PlayerConfig>.Instance.SkinConfig.SkinDatas[3], "_hat", hat);
        OpenShop("SkillTab");
        Transform preview = ShopManager.PreviewManager.transform;

        Click(SkillButton(SkillType.AirAttack));
        EngineLoop.Run(2f);
        // After two seconds the skill preview shows three level markers, a Left arrow and action
        // buttons.
        Assert.Equal(3, preview.Find("Navigate/Levels").GetComponentsInChildren<Image>().Length);
        Assert.True(preview.Find("Navigate/Left").gameObject.activeSelf);
        Assert.True(preview.Find("ActionButtons").childCount > 0);
        Click(Find<Button>("CostumeTab"));
        // The level navigation belongs to skills and is hidden on the costume tab.
        Assert.False(preview.Find("Navigate").gameObject.activeSelf);
        Click(CostumeButton(ShopCostume.Type.Hat, 3));

        SpriteRenderer hatRenderer = preview.GetComponentInChildren<PlayerSkinComponent>().transform.Find("_hat").GetComponent<SpriteRenderer>();
        Assert.Same(hat, hatRenderer.sprite);
        Assert.True(hatRenderer.gameObject.activeSelf);
        ShopManager.Instance.OnPointerClick(null);
        // The try-on lasts only while the costume is focused; unfocusing hides the hat renderer.
        Assert.False(hatRenderer.gameObject.activeSelf);
    }

    [Fact]
    public void TheDoubleJumpPreviewLandsBackOnTheGround()
    {
        Boot();
        GamePrefs.SkillUnlockNewFlags = 63;
        OpenShop("SkillTab");

        Click(SkillButton(SkillType.DoubleJump));
        EngineLoop.Run(2.5f);

        // After 2.5 seconds the double-jump preview's skin must be back at local y 0 (to three
        // decimals) rather than left in the air.
        Assert.Equal(0f, ShopManager.PreviewManager.GetComponentInChildren<PlayerSkinComponent>().transform.localPosition.y, 3);
    }

    [Fact]
    public void BuyingABoosterTakesItsPriceAndAddsItToTheInventory()
    {
        Boot();
        GamePrefs.Coin = 500;
        OpenShop("MiscTab");

        // Child 0 of the booster row is the daily reward, so booster b sits at child 1 + b. The
        // shield costs 300 of the 500 coins.
        Buy(MiscGroup(ShopMisc.Group.Booster).GetChild(1 + (int)Booster.Shield));

        Assert.Equal(200, GamePrefs.Coin);
        Assert.Equal(1, GamePrefs.GetTotalBooster(Booster.Shield));
        // The booster counter row outside the scroll view must update too.
        Assert.Equal("1", Find<Transform>("Boosters").GetChild((int)Booster.Shield).Find("Count").GetComponent<Text>().text);
    }

    [Fact]
    public void ManaBoosterStaysLockedUntilTheSpecialSkillIsBought()
    {
        Boot();
        GamePrefs.PlayerLevel = 3;
        GamePrefs.Coin = 1000;
        GamePrefs.Gem = 100;
        GamePrefs.SkillUnlockNewFlags = 63;
        OpenShop("MiscTab");
        Transform mana = MiscGroup(ShopMisc.Group.Booster).GetChild(1 + (int)Booster.Mana);
        Assert.NotNull(mana.Find("Lock(Clone)"));
        Assert.Null(mana.GetComponentInChildren<ShopBuyButton>());
        // Without the special skill, the mana booster shows a lock, no buy button and no inventory
        // counter.
        Assert.False(Find<Transform>("Boosters").GetChild((int)Booster.Mana).gameObject.activeSelf);

        Click(Find<Button>("SkillTab"));
        // The tab is switched by click so the same mana transform is reused after returning to the
        // misc tab.
        Buy(SkillButton(SkillType.SpecialSkill));
        Click(Find<Button>("MiscTab"));
        Buy(mana);

        Assert.Equal(1, GamePrefs.SpecialSkillLevel);
        Assert.Null(mana.Find("Lock(Clone)"));
        // Gems go from 100 to 85 across the special skill and the mana booster together.
        Assert.Equal(85, GamePrefs.Gem);
        Assert.Equal(1, GamePrefs.GetTotalBooster(Booster.Mana));
        Assert.True(Find<Transform>("Boosters").GetChild((int)Booster.Mana).gameObject.activeSelf);
    }

    [Fact]
    public void DailyRewardCollectsAfterItsWaitAndStartsTheNextTwentyThreeHourWait()
    {
        Boot();
        GamePrefs.CurrentDailyRewardIndex = 1;
        // Twenty-three hours have passed, so the reward is ready to collect.
        GamePrefs.DailyRewardTime = DateTime.Now.AddHours(-23);
        OpenShop("MiscTab");
        Mission mission = StartMission(MiscTarget.GetDailyReward);
        Transform daily = MiscGroup(ShopMisc.Group.Booster).GetChild(0);
        // Reward index 1 is worth 200 coins.
        Assert.Equal("200", daily.Find("Value").GetComponent<Text>().text);

        Click(daily.Find("Collect"));

        Assert.Equal(200, GamePrefs.Coin);
        Assert.Equal(1, mission.Count);
        Assert.False(daily.Find("Collect").gameObject.activeSelf);
        // Collecting restarts the wait from now, so the countdown reads a full 23 hours and the
        // saved time is within five seconds of now.
        Assert.Equal("23h 0m", daily.Find("CountDown/Time").GetComponent<Text>().text);
        Assert.InRange((DateTime.Now - GamePrefs.DailyRewardTime.Value).TotalSeconds, 0, 5);
        // Collecting also draws the next reward, which must be a valid index into the configured
        // rewards.
        Assert.InRange(GamePrefs.CurrentDailyRewardIndex, 0, ShopConfig.Instance.MiscConfig.DailyRewards.Length - 1);
    }

    [Fact]
    public void DailyRewardCountsDownOneSecondPerTickAndOpensAtZero()
    {
        Boot();
        GamePrefs.CurrentDailyRewardIndex = 0;
        // 82790 seconds ago leaves about ten seconds of the 23-hour (82800-second) wait.
        GamePrefs.DailyRewardTime = DateTime.Now.AddSeconds(-82790);
        OpenShop("MiscTab");
        Transform daily = MiscGroup(ShopMisc.Group.Booster).GetChild(0);
        Text time = daily.Find("CountDown/Time").GetComponent<Text>();
        EngineLoop.Run(0.25f);
        // The text reads like "0m 9s"; the second token, stripped of its "s", gives the seconds
        // left.
        int left = int.Parse(time.text.Split(' ')[1].TrimEnd('s'));

        EngineLoop.Run(2f);
        // Two simulated seconds take exactly two off the display.
        Assert.Equal(string.Format("0m {0}s", left - 2), time.text);
        // Moving the start back a minute means the wait is over once the remaining left-2 seconds
        // are run.
        GamePrefs.DailyRewardTime = GamePrefs.DailyRewardTime.Value.AddSeconds(-60);
        EngineLoop.Run(left - 2);

        Assert.True(daily.Find("Collect").gameObject.activeSelf);
        // At zero the Collect button shows again, with a Free marker added.
        Assert.NotNull(daily.Find("Free(Clone)"));
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void DailyRewardDrawsAManaBoosterOnlyOnceTheSpecialSkillIsUnlocked(int specialLevel, bool mana)
    {
        Boot();
        GamePrefs.SpecialSkillLevel = specialLevel;
        OpenShop("MiscTab");
        var drawn = new HashSet<DailyReward.RewardType>();

        for (int i = 0; i < 60; i++)
        {
            // An index of -1 makes each new button draw a reward and store its index, so 60
            // creations give 60 draws.
            GamePrefs.CurrentDailyRewardIndex = -1;
            Factory.ShopDailyRewardButton.Create(MiscGroup(ShopMisc.Group.Booster));
            drawn.Add(ShopConfig.Instance.MiscConfig.DailyRewards[GamePrefs.CurrentDailyRewardIndex].Type);
        }

        // With special level 0 no mana booster is drawn; with level 1 one must appear. Gems must
        // come up either way.
        Assert.Equal(mana, drawn.Contains(DailyReward.RewardType.BoosterMana));
        Assert.Contains(DailyReward.RewardType.Gem, drawn);
    }

    [Fact]
    public void SpecialOfferIsConfirmedPaidAndAppliedOnce()
    {
        Boot();
        GamePrefs.Coin = 3000;
        GamePrefs.OfferIndex = 1;
        GamePrefs.OfferTime = DateTime.Now;
        // A state of -1 becomes 0 when the shop shows the offer; the assert on 0 checks that
        // before buying.
        GamePrefs.OfferState = -1;
        OpenShop("MiscTab");
        Transform offer = MiscGroup(ShopMisc.Group.SpecialOffer).GetChild(0);
        Assert.Equal(0, GamePrefs.OfferState);

        Click(offer);
        EngineLoop.Run(0.5f);
        Click(Object.FindObjectOfType<ConfirmPurchaseOfferPopup>().transform.Find("Buy"));
        EngineLoop.Run(0.5f);

        Assert.Equal(1, GamePrefs.OfferState);
        // Offer 1 gives 50 gems and a level-up to 2. Coins end at exactly the level-2 bonus from
        // PlayerLevelConfig.
        Assert.Equal(50, GamePrefs.Gem);
        Assert.Equal(2, GamePrefs.PlayerLevel);
        Assert.Equal(SingletonScriptableObject<PlayerLevelConfig>.Instance.GetBonus(2), GamePrefs.Coin);
        Assert.Null(Object.FindObjectOfType<ConfirmPurchaseOfferPopup>());
        Assert.False(offer.GetComponent<Button>().interactable);
        // The bought offer stays visible but disabled, labelled Purchased.
        Assert.Equal("Purchased", offer.Find("Text").GetComponent<Text>().text);
    }

    [Fact]
    public void AnExpiredOfferMakesWayForAFreshOneNotYetSeen()
    {
        Boot();
        GamePrefs.OfferIndex = 1;
        GamePrefs.OfferState = 1;
        // A bought offer started 24 hours ago has expired when the map opens.
        GamePrefs.OfferTime = DateTime.Now.AddHours(-24);

        OpenMap();

        // Opening the map replaces it: state back to -1, time reset to now and the button
        // clickable again.
        Assert.Equal(-1, GamePrefs.OfferState);
        Assert.InRange((DateTime.Now - GamePrefs.OfferTime.Value).TotalSeconds, 0, 5);
        Assert.True(MiscGroup(ShopMisc.Group.SpecialOffer).GetChild(0).GetComponent<Button>().interactable);
    }

    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 3)]
    public void AnOfferOfAnOwnedCostumeOrAnOpenZoneIsNotDrawn(bool zoneOpen, int excluded)
    {
        Boot();
        // Owning hat 1 and shirt 1 rules out offer 2; unlocking stage 2-1 rules out offer 3.
        GamePrefs.PurchaseHat(1);
        GamePrefs.PurchaseShirt(1);
        if (zoneOpen)
            StageDataManager.UnlockToStage(2, 1);
        OpenShop("MiscTab");
        var drawn = new HashSet<int>();

        for (int i = 0; i < 40; i++)
        {
            GamePrefs.OfferIndex = -1;
            Factory.ShopOfferButton.Create(MiscGroup(ShopMisc.Group.SpecialOffer));
            drawn.Add(GamePrefs.OfferIndex);
        }

        Assert.DoesNotContain(2, drawn);
        Assert.Equal(!zoneOpen, drawn.Contains(3));
        // Forty draws with the offer index reset each time should give four distinct offers with
        // the zone closed and three with it open.
        Assert.Equal(excluded == 3 ? 3 : 4, drawn.Count);
    }

    [Fact]
    public void ShopBadgeCountsNewSkillsThenUpgradesThenTheOfferAndDailyRewardAsEachIsSeen()
    {
        Boot();
        GamePrefs.UnlockShop = 2;
        OpenMap();
        ShopButton button = Find<ShopButton>("ShopButton");
        Text count = button.transform.Find("Count").GetComponent<Text>();
        // Two new skills are unseen at start, and the button plays its Special animation.
        Assert.Equal("2", count.text);
        Assert.True(button.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Special"));

        Click(button);
        EngineLoop.Run(0.5f);
        // Opening the shop shows one unlock popup per new skill; each is dismissed and given 2.5
        // seconds to close.
        for (int i = 0; i < 2; i++)
        {
            Click(Object.FindObjectOfType<ShopUnlockPopup>().transform.Find("Background"));
            EngineLoop.Run(2.5f);
        }
        // Once both popups are seen the flags become 3 and the button's animation drops to Normal.
        Assert.Equal(3, GamePrefs.SkillUnlockNewFlags);
        Assert.True(button.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Normal"));
        Assert.Equal("2", Find<Transform>("SkillTab").Find("Badge/Count").GetComponent<Text>().text);
        Click(SkillButton(SkillType.GroundAttack));
        Click(SkillButton(SkillType.AirAttack));
        // Viewing both skills clears the skill tab badge, yet the shop count stays 2, for the
        // unseen offer and daily reward.
        Assert.Equal("2", count.text);
        Assert.False(Find<Transform>("SkillTab").Find("Badge").gameObject.activeSelf);
        Click(Find<Button>("MiscTab"));
        // Opening the misc tab marks the offer seen, leaving only the daily reward in the count.
        Assert.Equal("1", count.text);
        Click(MiscGroup(ShopMisc.Group.Booster).GetChild(0).Find("Collect"));

        Assert.Equal(0, GamePrefs.OfferState);
        // After collecting, nothing is left to count, so the notification and misc badge hide and
        // the button goes Idle.
        Assert.False(count.transform.parent.Find("Notification").gameObject.activeSelf);
        Assert.False(Find<Transform>("MiscTab").Find("Badge").gameObject.activeSelf);
        Assert.True(button.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"));
    }

    [Fact]
    public void AShopBadgeDestroyedWithTheShopNoLongerHearsNotificationUpdates()
    {
        Boot();
        OpenMap();
        Text count = Find<Transform>("SkillTab").Find("Badge/Count").GetComponent<Text>();
        Object.Destroy(ShopManager.Instance.gameObject);
        // Destroy takes effect at the end of the frame, so one frame is run before the check.
        EngineLoop.Frame();
        // Null is a marker: if the update wrote to this badge, the text would change.
        count.text = null;

        ShopNotificationManager.Update();

        Assert.Null(count.text);
    }

    [Fact]
    public void AWonCostumeComboOfferIsShownBoughtAndWornInTheCostumeTab()
    {
        Boot();
        GamePrefs.Gem = 100;
        // Offer 2 is the SomiBlue combo, paid for in gems: 80 of the 100.
        GamePrefs.OfferIndex = 2;
        GamePrefs.OfferTime = DateTime.Now;
        GamePrefs.OfferState = -1;
        OpenShop("MiscTab");

        Click(MiscGroup(ShopMisc.Group.SpecialOffer).GetChild(0));
        EngineLoop.Run(0.5f);
        Click(Object.FindObjectOfType<ConfirmPurchaseOfferPopup>().transform.Find("Buy"));
        EngineLoop.Run(1f);

        Assert.Equal(20, GamePrefs.Gem);
        // Buying it moves the shop to the costume tab, where the combo is worn and has no buy
        // button.
        Assert.True(Content("CostumeContent").gameObject.activeSelf);
        Assert.Equal("Equipped", ActionText(CostumeButton(ShopCostume.Type.Combo, (int)CostumeType.SomiBlue)));
        Assert.Null(CostumeButton(ShopCostume.Type.Combo, (int)CostumeType.SomiBlue).GetComponentInChildren<ShopBuyButton>());
    }

    [Fact]
    public void ABoosterCollectedAsTheDailyRewardCountsInTheBoosterRow()
    {
        Boot();
        // Daily reward index 2 is a damage booster.
        GamePrefs.CurrentDailyRewardIndex = 2;
        GamePrefs.DailyRewardTime = DateTime.Now.AddHours(-23);
        OpenShop("MiscTab");

        Click(MiscGroup(ShopMisc.Group.Booster).GetChild(0).Find("Collect"));

        Assert.Equal(1, GamePrefs.GetTotalBooster(Booster.Damage));
        Assert.Equal("1", Find<Transform>("Boosters").GetChild((int)Booster.Damage).Find("Count").GetComponent<Text>().text);
    }
}
