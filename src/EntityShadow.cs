using UnityEngine;

/// <summary>
/// Shadow of the entity it is a child of: each frame it sits on the platform below the entity,
/// and hides when there is none.
/// </summary>
public class EntityShadow : MonoBehaviour
{
    private Transform _owner;
    private Renderer _renderer;

    private void Awake()
    {
        _owner = transform.parent;
        _renderer = GetComponentInChildren<Renderer>();
    }

    private void LateUpdate()
    {
        Vector3 position = _owner.position;
        Collider2D ground = MainGame.GetBelowPlatform(position.x, position.y + Configs.CollisionEps);
        _renderer.enabled = ground != null;
        if (ground != null)
        {
            transform.position = new Vector3(position.x, ground.Top(), transform.position.z);
        }
    }
}
