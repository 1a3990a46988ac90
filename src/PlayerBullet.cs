using UnityEngine;

/// <summary>
/// Base of the hero's bullet prefabs. A Static bullet hits at once where it is made; others fly.
/// </summary>
public class PlayerBullet : MonoBehaviour
{
    [SerializeField]
    protected int _damage = 1;
    [SerializeField]
    protected int _force = 1;

    public virtual bool Static
    {
        get { return false; }
    }
}
