/// <summary>
/// Stored in the save ("a" of a mission) and in MissionConfig by number: Defeat 0, Collect 1,
/// Skill 2, Discover 3, Misc 4.
/// </summary>
public enum MissionAction : int
{
    Defeat = 0,
    Collect = 1,
    Skill = 2,
    Discover = 3,
    Misc = 4
}
