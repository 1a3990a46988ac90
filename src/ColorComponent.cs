using UnityEngine;

/// <summary>
/// Tints every sprite under a transform at once (the red flash of a hit).
/// </summary>
public class ColorComponent
{
    private SpriteRenderer[] _renderers;

    /// <summary>
    /// The sprites are collected here; ones added later are not tinted.
    /// </summary>
    public void Construct(Transform transform)
    {
        _renderers = transform.GetComponentsInChildren<SpriteRenderer>(true);
    }

    public Color Color
    {
        set
        {
            for (int i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].color = value;
            }
        }
    }
}
