using System;

/// <summary>
/// The box a character's attack reaches; laid out like a DetectRange.
/// </summary>
[Serializable]
public class AttackRange : DetectRange
{
}
