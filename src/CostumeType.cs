/// <summary>
/// Int-backed costume kinds, numbered in order from Default at zero.
/// </summary>
public enum CostumeType : int
{
    Default,
    SomiBlue,
    Zebra,
    Zombie,
    Tarzan,
    SomiRed,
    Bunny,
    Orange,
    Panda,
    Knight,
    Viking,
    SWAT,
    Cowboy,
    SantaClaus,
}
