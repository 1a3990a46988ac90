/// <summary>
/// The three stars of a stage as bits; saved in the star array (d1), so the values are fixed.
/// </summary>
[System.Flags]
public enum StarFlag
{
    Star1 = 1,
    Star2 = 2,
    Star3 = 4,
}
