using UnityEngine;

/// <summary>
/// The game's named colours.
/// </summary>
public static class MyColor
{
    public static readonly Color Blue = new Color(0f, 0.5f, 1f, 1f);

    /// <summary>
    /// The same colour at half opacity.
    /// </summary>
    public static Color Semitransparent(this Color color)
    {
        return new Color(color.r, color.g, color.b, 0.5f);
    }
}
