/*
 * Invisible box trigger that reacts once to the player and then destroys itself. On player contact
 * it runs the action for its TriggerType (toggling control, showing highlight text, or revealing a
 * secret item spawner), then any enter callback, then destroys its own GameObject. Create builds
 * one at runtime beside an owner, with a given box and a callback that takes no parameters.
 */
using System;
using UnityEngine;

public class PlayerTrigger : MonoBehaviour
{
    private Action<Collider2D> _enterCallback; public Action<Collider2D> EnterCallback { set { _enterCallback = value; } }
    [SerializeField] private TriggerType _triggerType = TriggerType.None; public TriggerType TriggerType { get { return _triggerType; } }
    [HideInInspector] [SerializeField] private Box _box = new Box();

    private void Awake()
    {
        // A secret item trigger turns off its spawner's automatic spawning, so the items appear
        // only when the player enters.
        if (_triggerType == TriggerType.SecretItem)
        {
            var spawner = GetComponent<ShapedItemSpawner>();
            if (spawner != null)
            {
                spawner.AutoSpawn = false;
            }
        }
    }

    private void Start()
    {
        // The collider is sized from _box in Start rather than Awake, so a box that Create assigns
        // right after AddComponent is already in place.
        var col = gameObject.GetOrAddComponent<BoxCollider2D>();
        col.isTrigger = true;
        col.offset = _box.Offset;
        col.size = _box.Size;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.IsPlayer())
        {
            if (_triggerType == TriggerType.DisableControl)
            {
                MainGame.SetPlayerControlEnabled(false);
            }
            else if (_triggerType == TriggerType.EnableControl)
            {
                MainGame.SetPlayerControlEnabled(true);
            }
            else if (_triggerType == TriggerType.SecretArea)
            {
                TextManager.ShowHighlight(HighlightText.SecretArea);
                MissionManager.OnDiscover(DiscoveryTarget.SecretArea);
            }
            else if (_triggerType == TriggerType.Fight)
            {
                TextManager.ShowHighlight(HighlightText.Fight);
            }
            else if (_triggerType == TriggerType.SecretItem)
            {
                var position = transform.position;
                var spawner = GetComponent<ShapedItemSpawner>();
                if (spawner != null)
                {
                    // With a spawner, the notification appears at the spawned shape's center;
                    // otherwise it appears at the trigger's own position.
                    position = spawner.GetCenterPosition();
                    spawner.Spawn();
                }
                TextManager.ShowNotification(NotificationText.SecretItem, position, null);
                MissionManager.OnDiscover(DiscoveryTarget.SecretItem);
            }

            if (_enterCallback != null)
            {
                _enterCallback(col);
            }

            Destroy(gameObject);
        }
    }

    public static PlayerTrigger Create(Transform owner, Box box, Action callback)
    {
        var go = new GameObject(owner.name + "-PlayerTrigger");
        // Parented to the owner's parent rather than the owner, so the trigger doesn't follow the
        // owner's transform or get destroyed along with it.
        go.transform.SetParent(owner.parent);
        go.transform.position = owner.position;

        var trigger = go.AddComponent<PlayerTrigger>();
        trigger._box = box;
        trigger._enterCallback = delegate(Collider2D player)
        {
            callback();
        };

        return trigger;
    }
}
