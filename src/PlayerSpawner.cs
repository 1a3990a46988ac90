/*
 * Creates the player prefab through the PrefabFactory at this object's position and returns its
 * Player component.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    #region Public methods    
    public Player Spawn()
    {   
        var go = SingletonScriptableObject<PrefabFactory>.Instance.Player.Create(transform.position);
        return go.GetComponent<Player>();
    }
    #endregion
}
