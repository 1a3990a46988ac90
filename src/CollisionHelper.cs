using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kinematic collision for the hero. Fix clamps each step's move against blocks, enemies that do
/// not let him through and platform tops and bottoms; OnUpdate, after the triggers of the step,
/// reports landing on, changing, sticking to, hitting, walking out of and losing platforms through
/// the callbacks. A platform is any collider on the Platform layer; its ICollidable (if any) says
/// which sides stop him.
/// </summary>
public class CollisionHelper
{
    public Action<Collider2D> OnLandingPlatform;
    public Action<Collider2D> OnChangePlatform;
    public Action<Collider2D> OnStickPlatform;
    public Action<Collider2D> OnHitPlatform;
    public Action<Collider2D> OnOutOfPlatform;
    public Action<Collider2D> OnLostPlatform;

    private Player _player;
    private Collider2D _collider;
    /// <summary>
    /// Walls and blocks the hero is touching.
    /// </summary>
    private List<Collider2D> _blocks = new List<Collider2D>();
    /// <summary>
    /// Enemies the hero already overlaps; they do not stop him.
    /// </summary>
    private List<Collider2D> _enemies = new List<Collider2D>();
    /// <summary>
    /// The platform found under the feet by Fix, landed on in OnUpdate.
    /// </summary>
    private Collider2D _landing;
    private Collider2D _ceiling;
    /// <summary>
    /// The platform he stood on at the last update.
    /// </summary>
    private Collider2D _ground;

    public void Construct(Player player)
    {
        _player = player;
        _collider = player.Collider;
    }

    /// <summary>
    /// Restarts tracking on the platform the hero stands on.
    /// </summary>
    public void OnStart(Collider2D platform)
    {
        _ground = platform;
        _landing = null;
    }

    /// <summary>
    /// A platform entered without a fall onto it (it rose into the hero, or he was put there) is
    /// landed on when his feet are at its top and he is not rising.
    /// </summary>
    public void OnTriggerEnterPlatform(Collider2D platform)
    {
        if (_landing == null && !_player.IsGround && _player.DeltaY <= 0 && IsCollidable(platform, true)
            && Mathf.Abs(platform.Top() - _collider.Bottom()) <= Configs.CollisionEps && IsAbove(platform))
        {
            _landing = platform;
        }
    }

    public void OnTriggerEnterBlock(Collider2D block)
    {
        _blocks.Add(block);
    }

    public void OnTriggerEnterEnemy(Collider2D enemy)
    {
        _enemies.Add(enemy);
    }

    /// <summary>
    /// Any other collider with collidable sides acts as a wall.
    /// </summary>
    public void OnTriggerEnter(Collider2D col)
    {
        if (col.GetComponent<ICollidable>() != null)
        {
            _blocks.Add(col);
        }
    }

    public void OnTriggerExit(Collider2D col)
    {
        _blocks.Remove(col);
        _enemies.Remove(col);

        // Player detaches from the platform whose trigger ends under him.
        if (col == _ground && !_player.IsGround)
        {
            _ground = null;
            OnLostPlatform(col);
        }
    }

    /// <summary>
    /// Clamps the step's move: sideways against blocks and enemies, down onto the first platform
    /// top under the feet (or the top of the platform stood on), up against a platform bottom.
    /// </summary>
    public void Fix(ref float deltaX, ref float deltaY)
    {
        // A platform left by the hero's own move (a jump or a fall) is not lost when its trigger
        // ends later.
        _ground = _player.Ground;

        if (deltaX != 0)
        {
            deltaX = FixBlocks(deltaX);
            deltaX = FixEnemies(deltaX);
        }

        float bottom = _collider.Bottom();
        if (_player.IsGround)
        {
            if (deltaY < 0)
            {
                deltaY = Mathf.Max(deltaY, Mathf.Min(_player.Ground.Top() - bottom, 0));
            }
        }
        else if (deltaY < 0)
        {
            Collider2D ground = FindGround(_player.transform.position.x + deltaX, bottom, bottom + deltaY);
            if (ground != null)
            {
                deltaY = ground.Top() - bottom;
                _landing = ground;
            }
        }
        if (deltaY > 0)
        {
            deltaY = FixCeiling(deltaX, deltaY);
        }
    }

    /// <summary>
    /// Reports what the step's move and triggers did to the hero's footing.
    /// </summary>
    public void OnUpdate()
    {
        if (_ceiling != null)
        {
            Collider2D ceiling = _ceiling;
            _ceiling = null;
            OnHitPlatform(ceiling);
        }

        Collider2D platform = _player.Ground;
        if (_landing != null)
        {
            Collider2D landing = _landing;
            _landing = null;
            if (ReferenceEquals(platform, null))
            {
                OnLandingPlatform(landing);
                _ground = _player.Ground;
                return;
            }
        }

        float x = _player.transform.position.x;
        float bottom = _collider.Bottom();
        if (!ReferenceEquals(platform, null))
        {
            if (platform == null || !platform.enabled || !platform.gameObject.activeInHierarchy)
            {
                OnLostPlatform(platform);
            }
            else if (x < platform.Left() || x > platform.Right())
            {
                Collider2D next = FindGround(x, bottom, bottom - Configs.CollisionEps);
                if (next != null && next != platform)
                {
                    OnChangePlatform(next);
                }
                else
                {
                    OnOutOfPlatform(platform);
                }
            }
        }
        else if (_player.DeltaY == 0 && _player.MoveHelper.VDirection != VDirection.Up)
        {
            // Not falling nor about to rise, yet the feet are on a top: stuck on a platform
            // without a landing.
            Collider2D ground = FindGround(x, bottom, bottom - Configs.CollisionEps);
            if (ground != null)
            {
                OnStickPlatform(ground);
            }
        }
        _ground = _player.Ground;
    }

    private float FixBlocks(float deltaX)
    {
        Bounds bounds = _collider.bounds;
        for (int i = 0; i < _blocks.Count; i++)
        {
            Collider2D block = _blocks[i];
            if (block == null || !block.enabled || !block.gameObject.activeInHierarchy)
            {
                continue;
            }

            // A block stops the hero only on the side facing him, and only at its edge: the part of
            // the move that would go further in is dropped.
            ICollidable collidable = block.GetComponent<ICollidable>();
            float center = block.bounds.center.x;
            if (deltaX > 0 && center > bounds.center.x && (collidable == null || collidable.IsCollidableLeft()))
            {
                deltaX = Mathf.Min(deltaX, Mathf.Max(block.Left() - bounds.max.x, 0));
            }
            else if (deltaX < 0 && center < bounds.center.x && (collidable == null || collidable.IsCollidableRight()))
            {
                deltaX = Mathf.Max(deltaX, Mathf.Min(block.Right() - bounds.min.x, 0));
            }
        }
        return deltaX;
    }

    /// <summary>
    /// Stops CollisionPadding short of an enemy ahead that does not let the hero through.
    /// </summary>
    private float FixEnemies(float deltaX)
    {
        Bounds bounds = _collider.bounds;
        float front = deltaX > 0 ? bounds.max.x : bounds.min.x;
        Collider2D[] results = Cache.Colliders;
        int count = Physics2D.OverlapAreaNonAlloc(new Vector2(front, bounds.min.y + Configs.CollisionEps),
            new Vector2(front + deltaX + Mathf.Sign(deltaX) * Configs.CollisionPadding, bounds.max.y - Configs.CollisionEps), results, LayerMasks.Enemy);
        for (int i = 0; i < count; i++)
        {
            Collider2D col = results[i];
            if (!col.IsEnemy() || _enemies.Contains(col))
            {
                continue;
            }
            Enemy enemy = col.GetComponent<Enemy>();
            if (enemy.Died || enemy.EnableToOverlap(_player))
            {
                continue;
            }
            if (deltaX > 0)
            {
                deltaX = Mathf.Min(deltaX, Mathf.Max(col.Left() - Configs.CollisionPadding - front, 0));
            }
            else
            {
                deltaX = Mathf.Max(deltaX, Mathf.Min(col.Right() + Configs.CollisionPadding - front, 0));
            }
        }
        return deltaX;
    }

    private float FixCeiling(float deltaX, float deltaY)
    {
        Bounds bounds = _collider.bounds;
        float top = bounds.max.y;
        Collider2D[] results = Cache.Colliders;
        int count = Physics2D.OverlapAreaNonAlloc(new Vector2(bounds.min.x + deltaX, top),
            new Vector2(bounds.max.x + deltaX, top + deltaY), results, LayerMasks.DefaultOrPlatform);
        for (int i = 0; i < count; i++)
        {
            Collider2D col = results[i];
            float platformBottom = col.Bottom();
            if (col.IsPlatform() && IsCollidable(col, false) && platformBottom >= top - Configs.CollisionEps && platformBottom - top < deltaY)
            {
                deltaY = Mathf.Max(platformBottom - top, 0);
                _ceiling = col;
            }
        }
        return deltaY;
    }

    /// <summary>
    /// The highest collidable platform top at x between the feet (or a little above) and the
    /// lowest point they reach.
    /// </summary>
    private Collider2D FindGround(float x, float from, float to)
    {
        Collider2D ground = null;
        float groundTop = float.MinValue;
        Collider2D[] results = Cache.Colliders;
        int count = Physics2D.OverlapAreaNonAlloc(new Vector2(x, to), new Vector2(x, from + Configs.CollisionEps), results, LayerMasks.DefaultOrPlatform);
        for (int i = 0; i < count; i++)
        {
            Collider2D col = results[i];
            float top = col.Top();
            if (col.IsPlatform() && IsCollidable(col, true) && top > groundTop && top >= to && top <= from + Configs.CollisionEps)
            {
                ground = col;
                groundTop = top;
            }
        }
        return ground;
    }

    private bool IsAbove(Collider2D platform)
    {
        float x = _player.transform.position.x;
        return x >= platform.Left() && x <= platform.Right();
    }

    /// <summary>
    /// A platform without an ICollidable stops on every side.
    /// </summary>
    private static bool IsCollidable(Collider2D platform, bool top)
    {
        ICollidable collidable = platform.GetComponent<ICollidable>();
        return collidable == null || (top ? collidable.IsCollidableTop() : collidable.IsCollidableBottom());
    }
}
