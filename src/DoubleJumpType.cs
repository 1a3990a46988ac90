using UnityEngine;

public enum DoubleJumpType
{
    None, // 2단 점프 불가
    Normal, // 일반 2단 점프
    Attack // 2단 점프 + 공격
}
