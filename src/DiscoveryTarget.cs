/// <summary>
/// Int-backed discovery targets: SecretArea is zero and SecretItem is one.
/// </summary>
public enum DiscoveryTarget : int
{
    SecretArea,
    SecretItem
}
