using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What a stage scene holds (camera, ground, the Stage and its areas, the spawner, the HUD, MainGame)
/// and the prefabs the stage code creates (hero, factory prefabs, the player config's bullets and
/// effects), laid out as the editor assets would hold them. Boot first, then Register or Play.
/// </summary>
public static class StageScene
{
    public const string Name = "Stage1-1";
    private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    private static readonly MethodInfo AddComponentMethod = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

    /// <summary>
    /// Sets the prefabs and registers scene "Stage1-1" as stage 1-1: ground from x -10 to 30 (top at
    /// y 0), area 0 from -10 to 10 and area 1 from 10 to 30 (the goal: it has no wave), the spawner
    /// at (0, 2). furnish runs before the scene wakes, to add waves, checkpoints and the like.
    /// </summary>
    public static void Register(Action<Area[]> furnish = null, bool skipDeploy = true)
    {
        GamePrefs.SetCurrentStage(1, 1);
        SetPrefabs();
        SceneManager.RegisterScene(Name, () => Build(furnish, skipDeploy));
    }

    /// <summary>
    /// Registers and loads the stage, then runs frames until the hero stands on the ground with
    /// control (the truck drop-in done when not skipped).
    /// </summary>
    public static Player Play(Action<Area[]> furnish = null, bool skipDeploy = true)
    {
        Register(furnish, skipDeploy);
        SceneManager.LoadScene(Name);
        EngineLoop.Frame();
        for (int i = 0; i < 600 && !Ready(); i++)
            EngineLoop.Frame();
        return MainGame.MainPlayer;
    }

    private static bool Ready()
    {
        Player player = MainGame.MainPlayer;
        return player != null && player.IsGround && player.ControlEnabled && !MainGame.IsDeploying;
    }

    public static void Press(ControlButtonType button)
    {
        Messenger.Broadcast(EventID.ControlButtonPressed, button);
    }

    public static void Release(ControlButtonType button)
    {
        Messenger.Broadcast(EventID.ControlButtonReleased, button);
    }

    public static void Tap(ControlButtonType button)
    {
        Press(button);
        Release(button);
    }

    /// <summary>
    /// The name of the hero's current state (PlayerStand, PlayerWalk…).
    /// </summary>
    public static string State(Player player)
    {
        return GameTest.Get<object>(player, "_agent").GetType().Name;
    }

    /// <summary>
    /// Adds a wave to the area, holding the given objects (enemies laid inactive, as in a scene).
    /// </summary>
    public static GameObject AddWave(Area area, params GameObject[] members)
    {
        var wave = new GameObject("Wave");
        wave.transform.SetParent(area.transform, false);
        foreach (GameObject member in members)
        {
            member.transform.SetParent(wave.transform, true);
            member.SetActive(true);
        }
        GameObject[] waves = GameTest.Get<GameObject[]>(area, "_waves");
        Array.Resize(ref waves, waves.Length + 1);
        waves[waves.Length - 1] = wave;
        GameTest.SetField(area, "_waves", waves);
        return wave;
    }

    /// <summary>
    /// A collider on the given layer under a new inactive object at position, with the components.
    /// </summary>
    public static GameObject Body(string name, string layer, Vector2 size, Vector3 position, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        Shape(go, layer, size, components);
        return go;
    }

    private static void Shape(GameObject go, string layer, Vector2 size, params Type[] components)
    {
        go.layer = LayerMask.NameToLayer(layer);
        var collider = go.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = size;
        collider.offset = new Vector2(0, size.y * 0.5f);
        foreach (Type type in components)
            Fill(Add(go, type), go.transform, 2);
    }

    /// <summary>
    /// An inactive soldier (1 x 1.5) of the kind standing at x on the ground with its back to the
    /// hero's start (x 0) unless facing him; put it in a wave.
    /// </summary>
    public static Soldier Enemy(float x, EnemyType kind = EnemyType.Wolf, bool facingHero = false)
    {
        GameObject go = Body("Enemy", "Enemy", new Vector2(1, 1.5f), new Vector3(x, 0, 0), typeof(SpriteRenderer), typeof(Animator));
        go.transform.localScale = new Vector3(x < 0 == facingHero ? 1 : -1, 1, 1);
        return Soldier(go, kind);
    }

    /// <summary>
    /// The soldier of a prefab: the kind at level 1 and normal difficulty, its bullet a hitbox in
    /// front of it (10 damage, force 1).
    /// </summary>
    private static Soldier Soldier(GameObject go, EnemyType kind)
    {
        var soldier = go.AddComponent<Soldier>();
        GameTest.SetField(soldier, "_enemyType", kind);
        GameTest.SetField(soldier, "_level", 1);
        GameTest.SetField(soldier, "_difficultType", DifficultType.Normal);
        GameTest.SetField(soldier, "_bullet", EnemyBullet("SoldierBullet", typeof(EnemyStaticBullet), new Vector2(1.2f, 1.5f), new Vector2(0.9f, 0.75f)));
        return soldier;
    }

    /// <summary>
    /// An inactive Gorilla (2 x 2.5) standing at x facing left, with what its prefab holds: Monkey
    /// soldiers as minions, the bomb it throws, the rock it sends rolling (both 10 damage) and an
    /// effect for each BossEffectType.
    /// </summary>
    public static Gorilla Gorilla(float x)
    {
        GameObject go = Body("Gorilla", "Enemy", new Vector2(2, 2.5f), new Vector3(x, 0, 0), typeof(SpriteRenderer), typeof(Animator));
        go.transform.localScale = new Vector3(-1, 1, 1);
        var gorilla = go.AddComponent<Gorilla>();
        GameObject minion = Prefab("Minion");
        Shape(minion, "Enemy", new Vector2(1, 1.5f), typeof(SpriteRenderer), typeof(Animator));
        GameTest.SetField(gorilla, "_minionPrefab", Soldier(minion, EnemyType.Monkey).gameObject);
        GameObject bomb = EnemyBullet("Bomb", typeof(BombBullet), new Vector2(0.4f, 0.4f), Vector2.zero);
        GameTest.SetField(bomb.GetComponent<BombBullet>(), "_throwConstantForce", new Vector3(2, 4));
        GameTest.SetField(gorilla, "_bombBullet", bomb);
        GameTest.SetField(gorilla, "_rockBullet", EnemyBullet("Rock", typeof(EnemyDynamicBullet), new Vector2(0.8f, 0.8f), new Vector2(0, 0.4f)));
        GameObject[] effects = GameTest.Get<GameObject[]>(gorilla, "_effects");
        for (int i = 0; i < effects.Length; i++)
            effects[i] = Prefab(((BossEffectType)i).ToString());
        return gorilla;
    }

    /// <summary>
    /// An enemy bullet prefab: the component and a trigger box of the size at the offset, on the
    /// EnemyBullet layer, hurting for 10 with force 1 where the bullet has those fields.
    /// </summary>
    public static GameObject EnemyBullet(string name, Type bullet, Vector2 size, Vector2 offset)
    {
        GameObject prefab = Prefab(name);
        prefab.layer = LayerMask.NameToLayer("EnemyBullet");
        var collider = prefab.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = size;
        collider.offset = offset;
        Component component = Add(prefab, bullet);
        Fill(component, prefab.transform, 2);
        GameTest.SetField(component, "_damage", 10);
        GameTest.SetField(component, "_force", 1);
        return prefab;
    }

    /// <summary>
    /// A prefab asset holding the components, their serialized object fields filled with children.
    /// </summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = EngineLoop.CreatePrefab(name);
        foreach (Type type in components)
            Fill(Add(prefab, type), prefab.transform, 2);
        return prefab;
    }

    private static GameObject BulletPrefab(string name, Vector2 size, Type bullet = null)
    {
        GameObject prefab = Prefab(name);
        prefab.layer = LayerMask.NameToLayer("PlayerBullet");
        var collider = prefab.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = size;
        collider.offset = new Vector2(size.x * 0.5f, size.y * 0.5f);
        Add(prefab, bullet ?? typeof(PlayerStaticBullet));
        if (bullet != null)
            prefab.transform.position = new Vector3(0.5f, 0.7f, 0);
        return prefab;
    }

    private static void SetPrefabs()
    {
        PrefabFactory factory = SingletonScriptableObject<PrefabFactory>.Instance;
        PlayerConfig config = SingletonScriptableObject<PlayerConfig>.Instance;
        FillAsset(factory, 2);
        FillAsset(config, 4);

        GameObject hero = Prefab("Player", typeof(Animator), typeof(PlayerSkinComponent));
        hero.layer = LayerMask.NameToLayer("Player");
        var body = hero.AddComponent<BoxCollider2D>();
        body.isTrigger = true;
        body.size = new Vector2(0.8f, 1.6f);
        body.offset = new Vector2(0, 0.8f);
        GameTest.SetField(hero.AddComponent<Player>(), "_config", config);
        GameTest.SetField(factory, "_player", hero);

        GameObject truck = Prefab("PlayerTruck");
        Child(truck.transform, "Door", typeof(Animator), 0);
        GameTest.SetField(factory, "_playerTruck", truck);
        foreach (string field in new[] { "_highlight", "_notification" })
        {
            GameObject texts = Prefab(field.TrimStart('_'));
            Type names = field == "_highlight" ? typeof(HighlightText) : typeof(NotificationText);
            foreach (string value in Enum.GetNames(names))
                Child(texts.transform, value, typeof(GameObject), 0);
            GameTest.SetField(factory, field, texts);
        }
        int boosters = Enum.GetValues(typeof(Booster)).Length;
        StartGamePopup start = factory.StartGamePopup;
        GameTest.SetField(start, "_btnBoosters", new Button[boosters]);
        GameTest.SetField(start, "_txtBoosterCounts", new Text[boosters]);
        GameTest.SetField(start, "_boosterChecks", new GameObject[boosters]);
        Fill(start, start.transform, 1);

        GameObject[] ground = config.GroundBullets;
        for (int i = 0; i < ground.Length; i++)
            ground[i] = BulletPrefab("GroundBullet" + i, new Vector2(1.5f, 1.5f));
        GameObject airDetect = Prefab("AirDetect", typeof(PlayerAirBullet));
        airDetect.layer = LayerMask.NameToLayer("PlayerBullet");
        var detector = airDetect.AddComponent<BoxCollider2D>();
        detector.isTrigger = true;
        detector.size = new Vector2(1, 1);
        detector.offset = new Vector2(0.6f, 0.3f);
        GameTest.SetField(config, "_playerAirBulletPrefab", airDetect);
        foreach (string field in new[] { "_airBulletPrefab", "_airBulletPrefab2", "_doubleJumpBulletPrefab" })
            GameTest.SetField(config, field, BulletPrefab(field, new Vector2(1.5f, 1.5f)));
        foreach (string field in new[] { "_skillBulletPrefab", "_skillBulletPrefabSmall", "_reviveBullet" })
            GameTest.SetField(config, field, BulletPrefab(field, new Vector2(8, 3)));
        FillAsset(SingletonScriptableObject<PlayerLevelConfig>.Instance, 3);
        GameTest.SetField(config, "_effectConfig", null);
        config.UpdateConfig();
        FillAsset(SingletonScriptableObject<EffectFactory>.Instance, 2);
        FillAsset(SingletonScriptableObject<ItemConfig>.Instance, 3);
        // The editor's OnValidate gives each item prefab the type and level of its slot.
        typeof(ItemConfig).GetMethod("OnValidate", AnyInstance).Invoke(SingletonScriptableObject<ItemConfig>.Instance, null);
    }

    private static void Build(Action<Area[]> furnish, bool skipDeploy)
    {
        GameObject camera = Inactive("Camera");
        camera.AddComponent<Camera>().orthographicSize = 5;
        camera.transform.position = new Vector3(0, 3, -10);
        camera.AddComponent<CameraManager>();
        camera.SetActive(true);

        GameObject ground = Body("Ground", "Platform", new Vector2(40, 1), new Vector3(10, -1, 0), typeof(CollidableObject));
        ground.SetActive(true);

        GameObject stage = Inactive("Stage");
        var areas = new Area[2];
        for (int i = 0; i < areas.Length; i++)
        {
            var area = new GameObject("Area" + i);
            area.transform.SetParent(stage.transform, false);
            area.transform.position = new Vector3(-10 + 20 * i, 0, 0);
            areas[i] = area.AddComponent<Area>();
            GameTest.SetField(areas[i], "_width", 20f);
        }
        GameTest.SetField(areas[1], "_nextDirection", HDirection.None);
        GameTest.SetField(stage.AddComponent<Stage>(), "_areas", areas);
        if (furnish != null)
            furnish(areas);
        stage.SetActive(true);

        new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>().transform.position = new Vector3(0, 2, 0);

        GameObject ui = Inactive("MainGameUI");
        ui.AddComponent<RectTransform>();
        ui.AddComponent<Canvas>();
        var hud = ui.AddComponent<MainGameUI>();
        Fill(hud, ui.transform, 2);
        foreach (string field in new[] { "_skillButton", "_attackButton" })
            GameTest.Get<ControlButton>(hud, field).gameObject.AddComponent<Image>();
        GameObject thirdRow = Prefab("PlayerInfoThirdRow");
        Child(((GameObject)Child(thirdRow.transform, "Ammo", typeof(GameObject), 0)).transform, "Text", typeof(Text), 0);
        Child(thirdRow.transform, "Booster", typeof(GameObject), 0);
        GameTest.SetField(hud, "_playerInfoThirdRowPrefab", thirdRow);
        Transform buttons = GameTest.Get<Transform>(hud, "_controlButtons");
        foreach (string button in new[] { "Left", "Right", "Attack", "Jump", "Skill" })
            Child(buttons, button, typeof(RectTransform), 0);
        ui.SetActive(true);

        GameObject main = Inactive("MainGame");
        var game = main.AddComponent<MainGame>();
        foreach (string field in new[] { "_mapTransform", "_bulletParent", "_effectParent" })
        {
            var child = new GameObject(field);
            child.transform.SetParent(main.transform, false);
            GameTest.SetField(game, field, child.transform);
        }
        GameTest.SetField(game, "_skipDeploy", skipDeploy);
        main.SetActive(true);
    }

    private static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    private static Component Add(GameObject go, Type type)
    {
        return (Component)AddComponentMethod.MakeGenericMethod(type).Invoke(go, null);
    }

    private static bool IsNull(object value)
    {
        return value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null);
    }

    private static bool IsSerialized(FieldInfo field)
    {
        return field.IsPublic || field.IsDefined(typeof(SerializeField));
    }

    /// <summary>
    /// Fills a component's empty serialized object fields with children of holder, as its prefab holds them.
    /// </summary>
    private static void Fill(Component target, Transform holder, int depth)
    {
        for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            foreach (FieldInfo field in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (!IsSerialized(field) || depth <= 0)
                    continue;
                if (IsNull(value) && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
                    field.SetValue(target, Child(holder, field.Name, type, depth));
                else if (value is Array && (type.GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(type.GetElementType())))
                    for (int i = 0; i < ((Array)value).Length; i++)
                        if (IsNull(((Array)value).GetValue(i)))
                            ((Array)value).SetValue(Child(holder, field.Name + i, type.GetElementType(), depth), i);
            }
    }

    private static object Child(Transform holder, string name, Type type, int depth)
    {
        var go = new GameObject(name.TrimStart('_'));
        go.transform.SetParent(holder, false);
        if (type == typeof(GameObject))
            return go;
        if (type == typeof(Transform))
            return go.transform;
        Component component = Add(go, type);
        Fill(component, go.transform, depth - 1);
        return component;
    }

    /// <summary>
    /// Sets an asset's prefab fields (and those of its serialized parts) to prefabs holding the game
    /// component named after the field when there is one (_bossHPBar holds a BossHPBar).
    /// </summary>
    private static void FillAsset(object asset, int depth)
    {
        for (Type t = asset.GetType(); t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo field in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
            {
                Type type = field.FieldType;
                object value = field.GetValue(asset);
                if (!IsSerialized(field))
                    continue;
                if (type == typeof(GameObject))
                    field.SetValue(asset, asset is ItemData ? ItemPrefab() : asset is GunData.Bullet && field.Name == "_bulletPrefab" ?
                        BulletPrefab("GunBullet", new Vector2(0.3f, 0.2f), typeof(LinearGunBullet)) : PrefabFor(field.Name));
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    GameObject prefab = EngineLoop.CreatePrefab(field.Name);
                    field.SetValue(asset, Add(prefab, type));
                    Fill((Component)field.GetValue(asset), prefab.transform, 2);
                }
                else if (value is GameObject[])
                    for (int i = 0; i < ((GameObject[])value).Length; i++)
                        ((GameObject[])value)[i] = PrefabFor(field.Name + i);
                else if (depth > 0 && value is Array && !(value is UnityEngine.Object[]))
                {
                    foreach (object element in (Array)value)
                        if (element != null && !element.GetType().IsPrimitive)
                            FillAsset(element, depth - 1);
                }
                else if (depth > 0 && value != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(value is string) && !(value is UnityEngine.Object))
                    FillAsset(value, depth - 1);
            }
    }

    private static GameObject PrefabFor(string field)
    {
        string name = field.TrimStart('_');
        Type type = typeof(Player).Assembly.GetType(char.ToUpper(name[0]) + name.Substring(1));
        if (name.StartsWith("text"))
            return Prefab(name, typeof(Canvas), typeof(FloatTextEffect));
        if (name == "mapOverlay" || name == "itemShadow" || name == "entityShadow")
        {
            GameObject prefab = Prefab(name, typeof(SpriteRenderer));
            prefab.GetComponent<SpriteRenderer>().sprite = new Sprite();
            return prefab;
        }
        if (name == "starCollectPopup")
            return Prefab(name, typeof(Animator), typeof(StarCollectPopup));
        if (name == "coinBar" || name == "gemBar")
            return Prefab(name, typeof(RectTransform), typeof(CurrencyBar));
        if (type != null && typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract)
            return Prefab(name, type);
        return Prefab(name);
    }

    private static GameObject ItemPrefab()
    {
        GameObject prefab = Prefab("Item", typeof(SpriteRenderer));
        prefab.layer = LayerMask.NameToLayer("Item");
        var collider = prefab.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = new Vector2(0.3f, 0.3f);
        prefab.AddComponent<ItemObject>();
        return prefab;
    }
}
