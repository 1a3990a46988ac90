/// <summary>
/// Declares one animation event value, ChickenPeck, which equals zero.
/// </summary>
public enum AnimationEventType
{
    ChickenPeck,
}
