/*
 * Base enemy projectile whose cancellation destroys its game object; subclasses may override
 * Cancel.
 */
using UnityEngine;

public class BaseEnemyBullet : MonoBehaviour
{
    public virtual void Cancel()
    {
        Destroy(gameObject);
    }
}
