/// <summary>
/// The combo of a ground attack level: per hit its animation, effect, sound, bullet and timing.
/// </summary>
public class GroundAttackLevelData
{
    private static readonly int[] Triggers = { TriggerHelper.Attack1, TriggerHelper.Attack2, TriggerHelper.Attack3, TriggerHelper.Attack4, TriggerHelper.Attack5 };

    private GroundAttackData[] _datas;

    public int TotalHit { get { return _datas.Length; } }

    /// <summary>
    /// hit is 1-based.
    /// </summary>
    public GroundAttackData GetAttackData(int hit)
    {
        return _datas[hit - 1];
    }

    /// <summary>
    /// Built from the config as it is now (its effects follow the player level).
    /// </summary>
    public static GroundAttackLevelData Get(PlayerConfig config, int level)
    {
        AttackData[] attacks = config.GetAttackDatas(level);
        GroundAttackLevelData data = new GroundAttackLevelData();
        data._datas = new GroundAttackData[attacks.Length];
        for (int i = 0; i < attacks.Length; i++)
        {
            data._datas[i].attackData = attacks[i];
            data._datas[i].soundID = attacks[i].Sound;
            data._datas[i].animationTrigger = Triggers[i];
            data._datas[i].effect = config.GroundAttackEffects[i];
            data._datas[i].bullet = config.GroundBullets[i];
        }
        return data;
    }
}
