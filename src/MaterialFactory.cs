/*
 * Holds four materials set on one asset, reached through
 * SingletonScriptableObject<MaterialFactory>.Instance; the private serialized fields let the asset
 * store them, while the getter-only properties keep other code from swapping them at run time.
 */
using UnityEngine;

/// <summary>
/// Shared UI and sprite materials, set in the asset.
/// </summary>
public class MaterialFactory : SingletonScriptableObject<MaterialFactory>
{
    [SerializeField] private Material _flash;
    [SerializeField] private Material _spriteDefault;
    [SerializeField] private Material _uiDisabled;
    [SerializeField] private Material _uiLocked;

    public Material Flash { get { return _flash; } }
    public Material SpriteDefault { get { return _spriteDefault; } }
    public Material UIDisabled { get { return _uiDisabled; } }
    public Material UILocked { get { return _uiLocked; } }
}
