using UnityEngine;

/// <summary>
/// Facebook app events. The Facebook SDK is not part of this build, so the calls only log.
/// </summary>
public static class FBHelper
{
    public static void Init()
    {
        Debug.Log("FBHelper: Init (no Facebook SDK)");
    }

    public static void ActivateApp()
    {
        Debug.Log("FBHelper: ActivateApp (no Facebook SDK)");
    }
}
