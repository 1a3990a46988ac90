using UnityEngine.SceneManagement;

/// <summary>
/// Launches of the app one after another: a relaunch is a new process that finds only what the
/// last one wrote to its prefs file.
/// </summary>
public abstract class BootScene : GameTest
{
    /// <summary>
    /// Ends this launch without quitting (as a phone kills an app in the background), then boots
    /// again from the prefs file as it is on disk.
    /// </summary>
    protected void Relaunch()
    {
        Relaunch(false);
    }

    protected static string ActiveScene
    {
        get { return SceneManager.GetActiveScene().name; }
    }
}
