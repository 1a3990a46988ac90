/// <summary>
/// Groups of control buttons: Left and Right navigate, the others are actions.
/// </summary>
public static class ControlButtonTypeHelper
{
    public static bool IsNone(this ControlButtonType type)
    {
        return type == ControlButtonType.None;
    }

    public static bool IsLeft(this ControlButtonType type)
    {
        return type == ControlButtonType.Left;
    }

    public static bool IsRight(this ControlButtonType type)
    {
        return type == ControlButtonType.Right;
    }

    public static bool IsNavigation(this ControlButtonType type)
    {
        return type == ControlButtonType.Left || type == ControlButtonType.Right;
    }

    public static bool IsAction(this ControlButtonType type)
    {
        return type == ControlButtonType.Attack || type == ControlButtonType.Jump
            || type == ControlButtonType.Skill || type == ControlButtonType.Shooting;
    }

    /// <summary>
    /// Shooting is an attack button too.
    /// </summary>
    public static bool IsAttack(this ControlButtonType type)
    {
        return type == ControlButtonType.Attack || type == ControlButtonType.Shooting;
    }

    public static bool IsJump(this ControlButtonType type)
    {
        return type == ControlButtonType.Jump;
    }

    public static bool IsSkill(this ControlButtonType type)
    {
        return type == ControlButtonType.Skill;
    }

    /// <summary>
    /// The facing a navigation button asks for; None for the other buttons.
    /// </summary>
    public static HDirection Direction(this ControlButtonType type)
    {
        return type == ControlButtonType.Left ? HDirection.Left : type == ControlButtonType.Right ? HDirection.Right : HDirection.None;
    }
}
