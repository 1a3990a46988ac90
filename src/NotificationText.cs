/// <summary>
/// Short world-space notices shown by TextManager.ShowNotification.
/// </summary>
public enum NotificationText
{
    FullGun = 0,
    FullHp = 1,
    FullMana = 2,
    Locked = 3,
    NotReady = 4,
    SecretItem = 5,
    Saved = 6,
}
