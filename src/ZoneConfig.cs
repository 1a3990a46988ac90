/// <summary>
/// Returns zone data by one-based index, clamped to the first or last entry.
/// </summary>
public class ZoneConfig : SingletonScriptableObject<ZoneConfig>
{
    [UnityEngine.SerializeField] private ZoneData[] _zoneDatas;

    public ZoneData GetZoneData (int zoneIndex)
    {
        return _zoneDatas[UnityEngine.Mathf.Clamp(zoneIndex - 1, 0, _zoneDatas.Length - 1)];
    }
}
