/// <summary>
/// Serializable zone settings: a locked color, a zone color and two BuyData values, kept in private
/// serialized fields and exposed only through getter properties.
/// </summary>
[System.Serializable]
public class ZoneData
{
    public UnityEngine.Color LockedColor { get => _lockedColor; }
    public UnityEngine.Color ZoneColor { get => _zoneColor; }
    public BuyData ZoneValue { get => _zoneValue; }
    public BuyData PreviousStageValue { get => _previousStageValue; }

    [UnityEngine.SerializeField] private BuyData _zoneValue;
    [UnityEngine.SerializeField] private BuyData _previousStageValue;
    [UnityEngine.SerializeField] private UnityEngine.Color _lockedColor;
    [UnityEngine.SerializeField] private UnityEngine.Color _zoneColor;
}
