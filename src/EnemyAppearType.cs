/// <summary>
/// Four ways an enemy can appear, starting with None at zero.
/// </summary>
public enum EnemyAppearType
{
    None,
    Effect,
    Fall,
    Run,
}
