/// <summary>
/// Gorilla가 쓰는 스킬들을 분류합니다
/// </summary>
public enum GorillaAction
{
    SummonMinion,
    ThrowBoomerang,
    SummonRock,
    ChangePosition,
}
