/// <summary>
/// A skill mission that counts player attacks. Each attack matching the stored skill target adds
/// one, and an AirAttackDoubleHit also counts toward an AirAttack mission. Its description joins
/// the target name, the total, and "time" or "times"; a total of 1 gives "time".
/// </summary>
public class SkillMission : Mission
{
    private SkillTarget _target;

    public override MissionAction Action
    {
        get
        {
            return MissionAction.Skill;
        }
    }

    public override int TargetId
    {
        get
        {
            return (int)_target;
        }
    }

    public void Construct(SkillTarget target, int total, int count, MissionLevel level)
    {
        _target = target;
        Construct(total, count, level);
    }

    public override void OnPlayerAttack(SkillTarget target)
    {
        if (_target == target)
        {
            Count++;
        }
        else if (target == SkillTarget.AirAttackDoubleHit &&
            _target == SkillTarget.AirAttack)
        {
            Count++;
        }
    }

    public override string GetDescription()
    {
        return string.Format("{0} {1} {2}", _target.GetName(), _total, _total > 1 ? "times" : "time");
    }
}
