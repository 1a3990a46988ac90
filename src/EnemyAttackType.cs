/// <summary>
/// Explicit 0 start, so stored integer values depend on this order.
/// </summary>
public enum EnemyAttackType : int
{
    Normal = 0, //기본적인 애니메이션만 재생하고 멈추는 것
    Prepare,
    Walk, //기본 공격하면서 동시에 멀어지며 틈새로 제 3자의 공격판정을 줄여준다
    Roll, //Walk를 이어나가듯 발차기와 구르기로 자리를 이탈한다
}
