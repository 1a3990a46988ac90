using System.Collections.Generic;

/// <summary>
/// The live entities of the stage, in the order they started. MainGame ticks them (not while
/// paused) and clears the list when the stage closes.
/// </summary>
public static class EntityManager
{
    private static readonly List<Entity> _entities = new List<Entity>();

    public static void Add(Entity entity)
    {
        _entities.Add(entity);
    }

    public static void Remove(Entity entity)
    {
        _entities.Remove(entity);
    }

    public static void Clear()
    {
        _entities.Clear();
    }

    public static void FixedUpdate()
    {
        foreach (Entity entity in Traverse())
        {
            entity.OnFixedUpdate();
        }
    }

    public static void LateFixedUpdate()
    {
        foreach (Entity entity in Traverse())
        {
            entity.OnLateFixedUpdate();
        }
    }

    public static void OnGameFinished(bool win)
    {
        foreach (Entity entity in Traverse())
        {
            entity.OnGameFinished(win);
        }
    }

    /// <summary>
    /// Walks a copy, so entities may start or be destroyed (and the game finish) during a tick; an
    /// entity is visited if it is still alive and active when its turn comes.
    /// </summary>
    private static IEnumerable<Entity> Traverse()
    {
        Entity[] entities = _entities.ToArray();
        for (int i = 0; i < entities.Length; i++)
        {
            Entity entity = entities[i];
            if (entity != null && entity.gameObject.activeInHierarchy)
            {
                yield return entity;
            }
        }
    }
}
