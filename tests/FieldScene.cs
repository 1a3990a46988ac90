using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage 1-1 (StageScene) with what the enemy, bullet, item and breakable tests place in it: worms
/// with their config and filament, pickups, effect prefabs, as the scene and prefab assets hold them.
/// </summary>
public abstract class FieldScene : GameTest
{
    /// <summary>
    /// Boots, then plays stage 1-1 until the hero stands at x 0 on the ground (top at y 0).
    /// </summary>
    protected static Player Play(Action<Area[]> furnish = null)
    {
        Boot();
        return StageScene.Play(furnish);
    }

    /// <summary>
    /// A worm of the area's first wave hanging from top, its thread length long; it drops a level-1 coin count times.
    /// </summary>
    protected static Worm AddWorm(Area area, float x, float top, float length, int hp, WormTypes type = WormTypes.Hero, GameObject bomb = null, int coins = 3)
    {
        SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_wormFilament", StageScene.Prefab("WormFilament", typeof(VTiledSprite)));
        var config = ScriptableObject.CreateInstance<WormConfig>();
        Set(config, "_totalHP", hp, "_stunTime", 0.5f, "_item", new EnemyItem(ItemType.Coin, 1, coins), "_damage", 10, "_bombBullet", bomb);
        GameObject go = StageScene.Body("Worm", "Enemy", new Vector2(0.6f, 0.6f), new Vector3(x, top), typeof(SpriteRenderer), typeof(Animator), typeof(Worm));
        var worm = go.GetComponent<Worm>();
        Set(worm, "_config", config, "_top", top, "_height", length, "_type", type);
        GameObject[] waves = Get<GameObject[]>(area, "_waves");
        if (waves.Length == 0)
            StageScene.AddWave(area, go);
        else
        {
            go.transform.SetParent(waves[0].transform, true);
            go.SetActive(true);
        }
        return worm;
    }

    protected static GameObject Effect()
    {
        return StageScene.Prefab("Effect");
    }

    /// <summary>
    /// The pickups in play (pooled ones waiting are inactive).
    /// </summary>
    protected static List<ItemObject> Items()
    {
        return new List<ItemObject>(Array.FindAll(UnityEngine.Object.FindObjectsOfType<ItemObject>(), i => i.gameObject.activeInHierarchy));
    }

    protected static void Set(object target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
            SetField(target, (string)namesAndValues[i], namesAndValues[i + 1]);
    }
}
