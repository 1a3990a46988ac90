using UnityEngine;

/// <summary>
/// Destroys its GameObject _lifeTime seconds after Start; effects carry it to remove themselves.
/// </summary>
public class AutoDestroy : MonoBehaviour
{
    [SerializeField] private float _lifeTime = 1f;

    private void Start()
    {
        Destroy(gameObject, _lifeTime);
    }
}
