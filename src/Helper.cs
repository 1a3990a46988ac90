using System;
using UnityEngine;

/// <summary>
/// Device, time and enum utilities.
/// </summary>
public static class Helper
{
    /// <summary>
    /// Tablets have a squarer screen than phones: 16:10 (1.6) or less.
    /// </summary>
    private static readonly float TabletMaxAspect = 1.6f;

    public static DateTime CurrentTime { get { return DateTime.Now; } }

    public static bool IsOnline()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static int GetEnumCount<T>()
    {
        return Enum.GetValues(typeof(T)).Length;
    }

    /// <summary>
    /// Opens this app's page in the store.
    /// </summary>
    public static void OpenAppStore()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public static Texture2D CreateTexture(int width, int height, Color color)
    {
        var texture = new Texture2D(width, height);
        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                texture.SetPixel(x, y, color);
            }
        }
        texture.Apply();
        return texture;
    }

    public static bool IsTablet()
    {
        float longSide = Mathf.Max(Screen.width, Screen.height);
        float shortSide = Mathf.Min(Screen.width, Screen.height);
        return longSide / shortSide <= TabletMaxAspect;
    }
}
