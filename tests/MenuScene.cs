/*
 * Builds the stage-selection scene and every menu prefab it needs from code, then opens it the way
 * the game does. OpenMap is the entry point after Boot: SetMenuPrefabs fills the factory slots,
 * BuildStageSelection is registered as the builder for the scene, TransitionManager loads it, and
 * two frames run. Private fields are wired through SetField, SetFields or Make, all given
 * alternating name and value pairs. BuildStageSelection keeps its root inactive until all wiring
 * is done. The remaining helpers let tests find stage buttons, click buttons, buy shop items and
 * plant a current mission.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The stage-selection scene as its scene file holds it (the map pages, the stage buttons, the
/// truck, and the shop on page 0) and the prefabs it makes, for the tests of the map, the shop and
/// the popups.
/// </summary>
public abstract class MenuScene : MetaScene
{
    /// <summary>
    /// Read after OpenMap, once the built scene holds the selection instance.
    /// </summary>
    protected static StageSelection Selection
    {
        get { return StageSelection.Instance; }
    }

    /// <summary>
    /// After Boot: opens stage selection as the game does after the story, and runs its Start.
    /// </summary>
    protected static void OpenMap()
    {
        // The factory slots are filled before the scene is registered and loaded, so they are
        // already set when it builds.
        SetMenuPrefabs();
        SceneManager.RegisterScene(TransitionManager.StageSelectionScene, BuildStageSelection);
        TransitionManager.LoadStageSelection();
        // Two frames are stepped before returning, so callers read the scene after its first
        // updates.
        EngineLoop.Frame();
        EngineLoop.Frame();
    }

    protected static StageButton StageButtonOf(int zone, int stage)
    {
        // Buttons sit under the first child of the zone buttons, one child per zone and then one
        // per stage, so both arguments are 1-based. Zone 2, stage 3 is child 1 and then child 2.
        return Selection.ZoneButtons.transform.GetChild(0).GetChild(zone - 1).GetChild(stage - 1).GetComponent<StageButton>();
    }

    protected static T Find<T>(string name) where T : Component
    {
        // GameObject.Find skips inactive objects and returns null for a name it cannot find, and
        // calling GetComponent on that null throws a NullReferenceException.
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static void Click(Component button)
    {
        // Calls the click listeners directly, whatever the button's interactable state.
        button.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Clicks the buy button under the item and lets what it starts play out.
    /// </summary>
    protected static void Buy(Component item)
    {
        Click(item.GetComponentInChildren<ShopBuyButton>());
        EngineLoop.Run(0.1f);
    }

    /// <summary>
    /// Makes a mission of the target the current one, as a mission kept in the save would be.
    /// </summary>
    protected static Mission StartMission(MiscTarget target)
    {
        // The mission is a Misc action on the target at Easy level. The private static
        // _currentMission is set by reflection with a null instance because the field is static,
        // which bypasses how MissionManager would normally choose a mission.
        Mission mission = Mission.Create(new MissionData(MissionAction.Misc, (int)target, 3, MissionLevel.Easy));
        typeof(MissionManager).GetField("_currentMission", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, mission);
        return mission;
    }

    protected static GameObject Prefab<T>(string name) where T : Component
    {
        // Adds one component of type T to the root of a fresh UI prefab.
        GameObject prefab = UIPrefab(name);
        prefab.AddComponent<T>();
        return prefab;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        // Creates a child with a RectTransform and returns its GameObject, so it can take children
        // of its own.
        return Add<RectTransform>(parent, name).gameObject;
    }

    /// <summary>
    /// Adds T to the prefab and sets its private fields from alternating name and value pairs.
    /// </summary>
    private static T Make<T>(GameObject prefab, params object[] namesAndValues) where T : Component
    {
        T component = prefab.AddComponent<T>();
        SetFields(component, namesAndValues);
        return component;
    }

    /// <summary>
    /// The ShopBuyButton's icon image is nested under an IconFrame child, and its text sits on the
    /// prefab root.
    /// </summary>
    private static GameObject BuyButton(string name)
    {
        GameObject prefab = Prefab<Button>(name);
        Make<ShopBuyButton>(prefab, "_icon", Add<Image>(Child(prefab, "IconFrame"), "Icon"), "_text", Add<Text>(prefab, "Text"));
        return prefab;
    }

    private static GameObject WithText(string name)
    {
        GameObject prefab = UIPrefab(name);
        Add<Text>(prefab, "Text");
        return prefab;
    }

    /// <summary>
    /// Builds a countdown group with a time text and a clock whose hand is a child of the clock
    /// object. It is returned so it can be wired into a button's _countDownRoot.
    /// </summary>
    private static GameObject CountDown(GameObject parent)
    {
        GameObject root = Child(parent, "CountDown");
        Add<Text>(root, "Time");
        UIClock clock = Add<UIClock>(root, "Clock");
        SetField(clock, "_hand", Child(clock.gameObject, "Hand").transform);
        return root;
    }

    /// <summary>
    /// A coin or gem bar: its count, its icon and the inactive icon it sends flying.
    /// </summary>
    private static GameObject CurrencyBarPrefab(string name)
    {
        GameObject prefab = UIPrefab(name);
        GameObject flyIcon = Child(prefab, "FlyIcon");
        flyIcon.SetActive(false);
        Make<CurrencyBar>(prefab, "_text", Add<Text>(prefab, "Text"), "_icon", Child(prefab, "Icon").transform, "_flyIcon", flyIcon);
        return prefab;
    }

    /// <summary>
    /// A zone page: its background and one parallax layer.
    /// </summary>
    private static GameObject ZonePage(string name)
    {
        GameObject page = Prefab<Image>(name);
        var layer = new StageSelectionZone.ZoneLayer();
        // The layer's Transform is the parent of the Hill image, which is the Layer child, so the
        // image moves with the layer.
        layer.Transform = Add<Image>(Child(page, "Layer"), "Hill").transform.parent;
        // The move factor is set on the layer object before it goes into the page's _zoneLayers
        // array.
        SetField(layer, "_moveFactor", 300f);
        Make<StageSelectionZone>(page, "_zoneLayers", new[] { layer });
        return page;
    }

    /// <summary>
    /// Every renderer and part object of the component, each on its own child.
    /// </summary>
    private static void AddParts(Component component)
    {
        // Only non-public instance fields returned for the component's type are scanned, and
        // private fields declared on its base types are not among them. Each SpriteRenderer field
        // gets a new child renderer and each GameObject field a new child, both named after the
        // field; fields of other types are left as they are.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(SpriteRenderer))
                field.SetValue(component, Add<SpriteRenderer>(component.gameObject, field.Name));
            else if (field.FieldType == typeof(GameObject))
                field.SetValue(component, Child(component.gameObject, field.Name));
        }
    }

    /// <summary>
    /// A blank prefab in every prefab and effect slot of a config and of the data it holds.
    /// </summary>
    private static void FillPrefabs(object data)
    {
        // Walks the type and each base type up to ScriptableObject or object. DeclaredOnly makes
        // every level report only its own fields, so private fields of base types are visited
        // exactly once.
        for (System.Type type = data.GetType(); type != typeof(ScriptableObject) && type != typeof(object); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                object value = field.GetValue(data);
                // Only null GameObject slots get a blank prefab named after the field, so prefabs
                // set earlier are kept.
                if (field.FieldType == typeof(GameObject) && value == null)
                    field.SetValue(data, UIPrefab(field.Name));
                else if (value is object[] items)
                {
                    for (int i = 0; i < items.Length; i++)
                    {
                        if (field.FieldType == typeof(GameObject[]) && items[i] == null)
                            items[i] = UIPrefab(field.Name);
                        else if (IsData(items[i]))
                            FillPrefabs(items[i]);
                    }
                }
                else if (IsData(value))
                    FillPrefabs(value);
            }
        }
    }

    private static bool IsData(object value)
    {
        // Data here means a non-null class instance that is neither a Unity Object nor a string
        // and whose own type carries [Serializable]. The false argument stops the attribute lookup
        // from checking base types.
        return value != null && value.GetType().IsClass && !(value is Object) && !(value is string) && value.GetType().IsDefined(typeof(System.SerializableAttribute), false);
    }

    /// <summary>
    /// The prefabs and effects the map, the shop and their popups make, on the factories.
    /// </summary>
    protected static void SetMenuPrefabs()
    {
        // The message popup and mission panel prefabs are set first, through the shared setup.
        SetMessagePopupPrefab();
        SetMissionPanelPrefabs();
        // f is the shared prefab factory that every SetFields call below writes to.
        PrefabFactory f = Factory;
        GameObject stageButton = Prefab<Button>("StageButton");
        stageButton.AddComponent<Image>();
        // The StageButton component is pointed at the Button, the Image and a new ButtonZoom on
        // its own root.
        Make<StageButton>(stageButton, "_button", stageButton.GetComponent<Button>(), "_imgButton", stageButton.GetComponent<Image>(),
            "_buttonZoom", stageButton.AddComponent<ButtonZoom>());
        GameObject stars = Prefab<Image>("Stars");
        GameObject stageText = Prefab<Text>("StageText");
        stageText.AddComponent<Outline>();
        GameObject previewButton = Prefab<Image>("PreviewButton");
        previewButton.AddComponent<PreviewButton>();
        GameObject action = WithText("Action");
        action.AddComponent<Button>();
        // The stars prefab gets children Star1 to Star3. The booster offer gets images Booster0 to
        // Booster4 plus a Count text.
        for (int i = 0; i < 3; i++)
            Child(stars, "Star" + (i + 1));
        GameObject booster = UIPrefab("OfferBooster");
        for (int i = 0; i < 5; i++)
            Add<Image>(booster, "Booster" + i);
        Add<Text>(booster, "Count");
        GameObject offerNormal = UIPrefab("OfferNormal");
        Add<Image>(offerNormal, "Icon");
        Add<Text>(offerNormal, "Value");
        GameObject offerZone = UIPrefab("OfferZone");
        Add<Image>(offerZone, "Icon");
        // The stage-map and shop slots of the factory are filled in one call. Each name is a
        // private field of the factory and is followed by the prefab it receives.
        SetFields(f, "_stageButton", stageButton, "_stageButtonGroup", UIPrefab("StageButtonGroup"),
            "_stageButtonText", stageText, "_stageButtonStars", stars,
            "_stageButtonCheckpoint", UIPrefab("Checkpoint"), "_lockZoneButton", UIPrefab("LockZone"),
            "_unlockZoneButton", BuyButton("UnlockZone"), "_comingSoon", UIPrefab("ComingSoon"),
            "_shopBuyButton", BuyButton("ShopBuyButton"), "_shopComingSoonButton", Prefab<ShopBaseButton>("ComingSoonButton"),
            "_shopActionButton", action, "_shopActionFinishedButton", WithText("ActionFinished"),
            "_shopLockObj", Prefab<ButtonShake>("Lock"), "_shopMaxLevelObj", UIPrefab("MaxLevel"),
            "_shopUpgradeableObj", UIPrefab("Upgradeable"), "_shopLoadingObj", UIPrefab("Loading"),
            "_shopFreeObj", Prefab<ShopFreeObj>("Free"), "_shopFocusObj", UIPrefab("Focus"),
            "_shopValueText", Prefab<Text>("Value"), "_shopTitle", WithText("Title"), "_shopTitleOffer", WithText("TitleOffer"),
            "_shopGroupGrid", UIPrefab("Grid"), "_shopGroupOffer", UIPrefab("OfferGroup"), "_shopOfferNormal", offerNormal,
            "_shopOfferBooster", booster, "_shopOfferZone", offerZone, "_shopOfferPlusObj", UIPrefab("Plus"),
            "_shopLevelKnob", Prefab<Image>("Knob"), "_previewButton", previewButton,
            "_previewLevelDot", Prefab<Image>("Dot"), "_coinBar", CurrencyBarPrefab("CoinBar"), "_gemBar", CurrencyBarPrefab("GemBar"));

        // Each shop button prefab puts its Image icon, and any frame, level text or roots, on
        // named children.
        GameObject misc = Prefab<Button>("ShopMiscButton");
        Make<ShopMiscButton>(misc, "_icon", Add<Image>(misc, "Icon"));
        GameObject costume = Prefab<Button>("ShopCostumeButton");
        Make<ShopCostumeButton>(costume, "_icon", Add<Image>(costume, "Icon"));
        GameObject skill = Prefab<Button>("ShopSkillButton");
        Make<ShopSkillButton>(skill, "_icon", Add<Image>(skill, "Icon"), "_frame", Add<Image>(skill, "Frame"),
            "_txtLevel", Add<Text>(Child(skill, "Level"), "Text"));
        GameObject daily = Prefab<Button>("ShopDailyRewardButton");
        // The daily reward button's collect root is the GameObject of a Collect button, and its
        // countdown comes from the CountDown helper.
        Make<ShopDailyRewardButton>(daily, "_icon", Add<Image>(daily, "Icon"), "_collectRoot", Add<Button>(daily, "Collect").gameObject,
            "_countDownRoot", CountDown(daily), "_txtValue", Add<Text>(daily, "Value"));
        GameObject offer = BuyButton("ShopOfferButton");
        Make<ShopOfferButton>(offer, "_background", Add<Image>(offer, "Background"), "_multipleValue", Add<Image>(offer, "Multiple"),
            "_offerRoot", Child(offer, "Offers").transform, "_countDownRoot", CountDown(offer));
        GameObject stats = UIPrefab("ShopInspectorStats");
        Make<ShopInspectorStats>(stats, "_txtTitle", Add<Text>(stats, "Title"), "_txtBase", Add<Text>(stats, "Base"),
            "_txtPlus", Add<Text>(stats, "Plus"), "_iconBG", Add<Image>(stats, "Icon"), "_numberBG", Add<Image>(stats, "Number"));
        GameObject unlock = UIPrefab("ShopUnlockPopup");
        Make<ShopUnlockPopup>(unlock, "_background", Add<Button>(unlock, "Background"), "_flareTransform", Child(unlock, "Flare").transform,
            "_animator", unlock.AddComponent<Animator>(), "_beforeIcon", Add<Image>(unlock, "BeforeIcon"), "_afterIcon", Add<Image>(unlock, "AfterIcon"),
            "_beforeFrame", Add<Image>(unlock, "BeforeFrame"), "_afterFrame", Add<Image>(unlock, "AfterFrame"));
        GameObject boosterButton = UIPrefab("BoosterButton");
        Make<BoosterButton>(boosterButton, "_icon", Add<Image>(boosterButton, "Icon"), "_txtCount", Add<Text>(boosterButton, "Count"));
        // The preview player is a plain prefab with a SortingGroup and an Animator body. AddParts
        // gives its skin component a child for every renderer and part field.
        GameObject player = EngineLoop.CreatePrefab("PreviewPlayer");
        player.AddComponent<SortingGroup>();
        Add<Animator>(player, "Body");
        AddParts(player.AddComponent<PlayerSkinComponent>());
        GameObject shadow = EngineLoop.CreatePrefab("EntityShadow");
        Add<SpriteRenderer>(shadow, "Sprite");
        shadow.AddComponent<EntityShadow>();
        GameObject confirm = UIPrefab("ConfirmPurchaseOfferPopup");
        // The confirm popup's buy button is a separate ShopBuyButton on its Buy child, with its
        // own IconFrame icon and price text.
        Make<ConfirmPurchaseOfferPopup>(confirm, "_offerRoot", Child(confirm, "Offer").transform, "_txtCountDown", Add<Text>(confirm, "CountDown"),
            "_buyButton", Make<ShopBuyButton>(Add<Button>(confirm, "Buy").gameObject, "_icon", Add<Image>(Child(confirm, "IconFrame"), "Icon"),
            "_text", Add<Text>(confirm, "Price")), "_btnClose", Add<Button>(confirm, "Close"));
        GameObject starPopup = Prefab<Animator>("StarCollectPopup");
        // starAnimators and starObjs are indexed 0 to 2 directly, so both arrays must already hold
        // at least three slots when the component is added. Each star object starts inactive.
        StarCollectPopup collect = starPopup.AddComponent<StarCollectPopup>();
        for (int i = 0; i < 3; i++)
        {
            collect.starAnimators[i] = Add<Animator>(starPopup, "Star" + (i + 1));
            collect.starObjs[i] = collect.starAnimators[i].gameObject;
            collect.starObjs[i].SetActive(false);
        }
        GameObject missingCoin = UIPrefab("BuyMissingCoinPopup");
        // The missing-coin popup is wired like the confirm popup, with its own Buy button,
        // IconFrame icon, price text and Close button.
        Make<BuyMissingCoinPopup>(missingCoin, "_txtCoin", Add<Text>(missingCoin, "Coin"), "_buyButton", Make<ShopBuyButton>(Add<Button>(missingCoin, "Buy").gameObject,
            "_icon", Add<Image>(Child(missingCoin, "IconFrame"), "Icon"), "_text", Add<Text>(missingCoin, "Price")), "_btnClose", Add<Button>(missingCoin, "Close"));
        // A second call fills the shop buttons, popups and preview slots built above.
        SetFields(f, "_buyMissingCoinPopup", missingCoin, "_shopMiscButton", misc, "_shopCostumeButton", costume, "_shopSkillButton", skill, "_shopDailyRewardButton", daily,
            "_shopOfferButton", offer, "_shopInspectorStats", stats, "_shopUnlockPopup", unlock, "_boosterButton", boosterButton,
            "_previewPlayer", player, "_entityShadow", shadow, "_confirmPurchaseOfferPopup", confirm, "_starCollectPopup", starPopup);
        // The effect factory gets the unlock button effect and the zone unlock animation here. Any
        // of its slots still null are filled by FillPrefabs below.
        SetFields(SingletonScriptableObject<EffectFactory>.Instance, "_fxUnlockButton", Prefab<Image>("FXUnlock"),
            "_unlockZone", Prefab<Animator>("UnlockZoneFX"));
        // The shop config's private array of stats data is read by reflection, and each entry gets
        // a StatsIcon prefab in its _icon field.
        var inspectorStats = (ShopInspectorStatsData[])typeof(ShopConfig).GetField("_inspectorStatsDatas", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(ShopConfig.Instance);
        foreach (ShopInspectorStatsData data in inspectorStats)
            SetField(data, "_icon", UIPrefab("StatsIcon"));
        // FillPrefabs runs last, so the effects set above stay and only the slots still null get
        // blanks. The player config gets the same treatment.
        FillPrefabs(SingletonScriptableObject<EffectFactory>.Instance);
        FillPrefabs(SingletonScriptableObject<PlayerConfig>.Instance);
    }

    /// <summary>
    /// The scene: the canvas, the page scroller with the shop as page 0, the stage buttons, the
    /// background, the highway, the mission chest, the shop button and the settings button.
    /// </summary>
    protected static void BuildStageSelection()
    {
        // The root stays inactive until every field is wired, so the components on it only wake on
        // activation, with their references in place.
        var root = new GameObject("StageSelection");
        root.SetActive(false);
        StageSelection selection = root.AddComponent<StageSelection>();
        GameObject canvas = Add<Canvas>(root, "Canvas").gameObject;
        canvas.AddComponent<IgnoreRaycast>();
        Image background = Add<Image>(canvas, "Background");
        StageSelectionZoneColor zoneColor = background.gameObject.AddComponent<StageSelectionZoneColor>();
        HorizontalScrollSnap scroll = Add<HorizontalScrollSnap>(canvas, "Pages");
        RectTransform scrollRoot = Add<RectTransform>(scroll.gameObject, "ScrollRoot");
        // The scroll root is 1920 by 1080, and the shop page copies that size, so page 0 matches
        // the scroll root.
        scrollRoot.sizeDelta = new Vector2(1920f, 1080f);
        scrollRoot.gameObject.AddComponent<HorizontalLayoutGroup>();
        SetField(scroll, "_scrollRoot", scrollRoot);
        GameObject shopPage = Child(scrollRoot.gameObject, "ShopPage");
        shopPage.GetComponent<RectTransform>().sizeDelta = scrollRoot.sizeDelta;
        // The shop is built under page 0 before any zone page exists.
        BuildShop(shopPage);

        StageSelectionZoneButtons zoneButtons = Add<StageSelectionZoneButtons>(canvas, "ZoneButtons");
        Child(zoneButtons.gameObject, "Root");
        StageSelectionHighway highway = Add<StageSelectionHighway>(canvas, "Highway");
        Transform truck = Child(highway.gameObject, "Truck").transform;
        Image road = Add<Image>(highway.gameObject, "Road");
        road.sprite = new Sprite();
        // The highway's truck render is a child of the truck, and the road transform is a sibling
        // of the truck under the highway.
        SetFields(highway, "_truckTransform", truck, "_truckRenderTransform", Child(truck.gameObject, "TruckRender").transform, "_roadTransform", road.transform);

        MissionChest chest = Add<MissionChest>(canvas, "MissionChest");
        SetFields(chest, "_key", Add<RectTransform>(chest.gameObject, "Key"), "_keyText", Add<Text>(chest.gameObject, "Keys"),
            "_timeText", Add<Text>(chest.gameObject, "Time"));
        ShopButton shopButton = Add<ShopButton>(canvas, "ShopButton");
        shopButton.gameObject.AddComponent<Animator>();
        shopButton.gameObject.AddComponent<Button>();
        SetFields(shopButton, "_txtNotificationCount", Add<Text>(shopButton.gameObject, "Count"), "_imgNotification", Add<Image>(shopButton.gameObject, "Notification"));

        GameObject settings = UIPrefab("SettingsPopup");
        Make<SettingsPopup>(settings, "_popup", Add<RectTransform>(settings, "Popup"), "_btnMusic", Add<Button>(settings, "Music"),
            "_btnSound", Add<Button>(settings, "Sound"), "_btnLikeUs", Add<Button>(settings, "LikeUs"), "_btnRateUs", Add<Button>(settings, "RateUs"),
            "_btnClose", Add<Button>(settings, "Close"), "_txtVersion", Add<Text>(settings, "Version"));
        GameObject notify = Prefab<Button>("UnlockZoneNotify");
        Make<UnlockZoneNotify>(notify, "_txtPrice", Add<Text>(notify, "Price"));

        // One page is made for each of the Configs.ZoneCount zones, plus a separate coming-soon
        // page.
        var pages = new GameObject[Configs.ZoneCount];
        for (int i = 0; i < pages.Length; i++)
            pages[i] = ZonePage("Zone" + (i + 1));
        SetFields(selection, "_canvas", canvas.GetComponent<Canvas>(), "_horizontalScrollSnap", scroll, "_zonePages", pages,
            "_comingSoonPage", ZonePage("ComingSoon"), "_zoneButtons", zoneButtons, "_zoneColor", zoneColor, "_highway", highway,
            "_missionRoot", Add<RectTransform>(canvas, "MissionRoot"), "_missionChest", chest, "_keyPrefab", UIPrefab("Key"),
            "_shopButton", shopButton, "_btnSettings", Add<Button>(canvas, "Settings"), "_settingsPopup", settings, "_unlockZoneNotify", notify,
            "_coinBarRoot", Add<RectTransform>(canvas, "CoinBarRoot"), "_gemBarRoot", Add<RectTransform>(canvas, "GemBarRoot"));
        // Activating the root starts the selection with every reference already set.
        root.SetActive(true);
    }

    /// <summary>
    /// The shop page: the tabs, the shared scroll view with each tab's content, the preview stage
    /// and the inspector panel.
    /// </summary>
    private static void BuildShop(GameObject page)
    {
        GameObject shop = Child(page, "Shop");
        ScrollRectMultiTouchFix scrollRect = Child(shop, "ScrollView").AddComponent<ScrollRectMultiTouchFix>();
        GameObject viewport = Child(scrollRect.gameObject, "Viewport");
        ShopManager manager = shop.AddComponent<ShopManager>();
        GameObject costumeTabs = Child(shop, "CostumeTabs");
        // Three costume sub-tabs, hat, shirt and combo, each get an Image and an Icon child.
        Button[] costumeTab = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            costumeTab[i] = Add<Button>(costumeTabs, "CostumeTab" + i);
            costumeTab[i].gameObject.AddComponent<Image>();
            Add<Image>(costumeTab[i].gameObject, "Icon");
        }
        Make<ShopCostume>(shop, "_contentRoot", Child(viewport, "CostumeContent"), "_btnHatTab", costumeTab[0], "_btnShirtTab", costumeTab[1],
            "_btnComboTab", costumeTab[2]);
        Make<ShopSkill>(shop, "_contentRoot", Child(viewport, "SkillContent"));
        // The scroll rect's content is the viewport's second child, the skill content, because the
        // costume content was added first. It is assigned before the misc content is added.
        scrollRect.content = viewport.transform.GetChild(1).GetComponent<RectTransform>();
        Make<ShopMisc>(shop, "_contentRoot", Child(viewport, "MiscContent"), "_boosterRoot", Child(shop, "Boosters").transform);

        PreviewManager preview = Add<PreviewManager>(shop, "Preview");
        GameObject navigate = Child(preview.gameObject, "Navigate");
        // The preview roots and navigation buttons are wired in one call from a flat array of name
        // and value pairs.
        var parts = new object[] { "_bulletRoot", Child(preview.gameObject, "Bullets").transform, "_effectRoot", Child(preview.gameObject, "Effects").transform,
            "_actionButtonRoot", Child(preview.gameObject, "ActionButtons").transform, "_navigateRoot", navigate,
            "_btnNavigateLeft", Add<Button>(navigate, "Left"), "_btnNavigateRight", Add<Button>(navigate, "Right"),
            "_navigateLevelRoot", Child(navigate, "Levels").transform };
        SetFields(preview, parts);
        // Each wolf and bird actor is a child named after its field, with an Animator body, and
        // the field receives the actor's transform.
        foreach (string name in new[] { "_wolf1Transform", "_wolf2Transform", "_birdTransform" })
        {
            GameObject actor = Child(preview.gameObject, name);
            Add<Animator>(actor, "Body");
            SetField(preview, name, actor.transform);
        }

        ShopInspector inspector = Add<ShopInspector>(shop, "Inspector");
        GameObject skillRoot = Child(inspector.gameObject, "Skill");
        GameObject miscRoot = Child(inspector.gameObject, "Misc");
        SetFields(inspector, "_costumeRoot", Child(inspector.gameObject, "Costume").transform, "_skillRoot", skillRoot.transform,
            "_skillStatsRoot", Child(skillRoot, "Stats").transform, "_skillLevelKnobRoot", Child(skillRoot, "Knobs").transform,
            "_txtSkillLevel", Add<Text>(skillRoot, "Level"), "_miscRoot", miscRoot.transform, "_miscStatsRoot", Child(miscRoot, "Stats").transform,
            "_txtMiscTitle", Add<Text>(miscRoot, "Title"), "_txtMiscContent", Add<Text>(miscRoot, "Content"));

        GameObject tabs = Child(shop, "Tabs");
        Button skillTab = Add<Button>(tabs, "SkillTab");
        Button miscTab = Add<Button>(tabs, "MiscTab");
        // Each of the two tabs gets a Badge image with a notify icon and a count text. The icon's
        // type is chosen by whether the tab is skillTab.
        foreach (Button tab in new[] { skillTab, miscTab })
        {
            ShopNotifyIcon icon = Add<Image>(tab.gameObject, "Badge").gameObject.AddComponent<ShopNotifyIcon>();
            SetFields(icon, "_type", tab == skillTab ? ShopNotifyIcon.NotifyIconType.Costume : ShopNotifyIcon.NotifyIconType.Misc,
                "_txtNotifyCount", Add<Text>(icon.gameObject, "Count"));
        }
        // The costume tab button made here is separate from the three costume sub-tabs above. The
        // manager also receives the close button, the viewport, the scroll rect, the preview and
        // the inspector.
        SetFields(manager, "_btnCostumeTab", Add<Button>(tabs, "CostumeTab"), "_btnSkillTab", skillTab, "_btnMiscTab", miscTab, "_btnClose", Add<Button>(shop, "CloseShop"), "_contentTransform", viewport.transform,
            "_scrollRect", scrollRect, "_previewManager", preview, "_inspector", inspector);
    }
}
