/// <summary>
/// A (zone, stage) pair kept as "[zone,stage]"; the default fills both, so 1 gives stage 1-1 and
/// -1 gives none.
/// </summary>
public class StageController : IntArrayController
{
    public StageController(string key, int defaultValue) : base(key, 2, defaultValue)
    {
    }

    public int Zone
    {
        get { return GetValue(0); }
    }

    public int Stage
    {
        get { return GetValue(1); }
    }

    public void SetStage(int zone, int stage)
    {
        SetValue(0, zone);
        SetValue(1, stage);
    }
}
