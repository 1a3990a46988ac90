using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes between the story, stage selection and the stages.
/// </summary>
public static class TransitionManager
{
    public const string StoryScene = "Story";
    public const string StageSelectionScene = "StageSelection";

    public static void LoadStory()
    {
        LoadScene(StoryScene);
    }

    public static void LoadStageSelection()
    {
        LoadScene(StageSelectionScene);
    }

    /// <summary>
    /// Loads the scene of a stage; MainGame there reads the stage from GamePrefs.CurrentZone and
    /// CurrentStage.
    /// </summary>
    public static void LoadStage(int zone, int stage)
    {
        LoadScene(StageInfo.Get(zone, stage).SceneName);
    }

    public static void ReloadScene()
    {
        LoadScene(SceneManager.GetActiveScene().name);
    }

    static void LoadScene(string sceneName)
    {
        Debug.Log("TransitionManager: load scene " + sceneName);
        SceneManager.LoadScene(sceneName);
    }
}
