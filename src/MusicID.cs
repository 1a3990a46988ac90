/// <summary>
/// Background music track ids; BGM, value 0, is the only one.
/// </summary>
public enum MusicID
{
    BGM = 0,
}
