/// <summary>
/// Static class holding one achievement ID as a string constant.
/// </summary>
public static class GPGSIds {
    public const string achievement_metal_dash = "ACHIEVEMENT_ID_PLACEHOLDER"; // Metal Dash
}
