/// <summary>
/// The air attack of a level: how many dives it allows before landing.
/// </summary>
public class AirAttackLevelData
{
    private int _totalHit;

    public int TotalHit { get { return _totalHit; } }

    public static AirAttackLevelData Get(PlayerConfig config, int level)
    {
        AirAttackLevelData data = new AirAttackLevelData();
        data._totalHit = Configs.GetAirAttackMaxHit(level);
        return data;
    }
}
