/// <summary>
/// Stored in scenes (PlayerTrigger): None 0, DisableControl 1, EnableControl 2, SecretArea 3,
/// SecretItem 4, Fight 5.
/// </summary>
public enum TriggerType
{
    None = 0,
    DisableControl = 1,
    EnableControl = 2,
    SecretArea = 3,
    SecretItem = 4,
    Fight = 5,
}
