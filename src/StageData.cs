/// <summary>
/// One stage's progress: whether it is unlocked and which stars it has. It reads the save each
/// time, so a kept StageData follows later unlocks and stars.
/// </summary>
public class StageData
{
    int _zone;
    int _stage;

    public StageData(int zone, int stage)
    {
        _zone = zone;
        _stage = stage;
    }

    /// <summary>
    /// The saved value: -1 for a locked stage, otherwise its StarFlag bits.
    /// </summary>
    int SavedStar
    {
        get { return GamePrefs.GetStar(_zone, _stage); }
    }

    public bool IsUnlocked
    {
        get { return SavedStar >= 0; }
    }

    public int Star
    {
        get { return IsUnlocked ? SavedStar : 0; }
    }

    public int StarCount
    {
        get { return StarFlagHelper.Count((StarFlag)Star); }
    }
}
