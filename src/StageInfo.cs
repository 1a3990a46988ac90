/// <summary>
/// The fixed facts of one stage: its zone, its number and the scene that holds it.
/// </summary>
public class StageInfo
{
    static StageInfo[][] _stageInfos;

    int _zone;
    int _stage;

    StageInfo(int zone, int stage)
    {
        _zone = zone;
        _stage = stage;
    }

    public int Zone
    {
        get { return _zone; }
    }

    public int Stage
    {
        get { return _stage; }
    }

    public string SceneName
    {
        get { return string.Format("Stage{0}-{1}", _zone, _stage); }
    }

    /// <summary>
    /// Builds the info of every stage of every zone, from Configs.ZoneStages.
    /// </summary>
    public static void LoadAll()
    {
        _stageInfos = new StageInfo[Configs.ZoneCount][];
        for (int zone = 1; zone <= Configs.ZoneCount; zone++)
        {
            _stageInfos[zone - 1] = new StageInfo[Configs.ZoneStages[zone - 1]];
            for (int stage = 1; stage <= Configs.ZoneStages[zone - 1]; stage++)
            {
                _stageInfos[zone - 1][stage - 1] = new StageInfo(zone, stage);
            }
        }
    }

    public static StageInfo Get(int zone, int stage)
    {
        return _stageInfos[zone - 1][stage - 1];
    }
}
