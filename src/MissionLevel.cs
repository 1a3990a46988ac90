/// <summary>
/// Difficulty tier, stored in the save ("e" of a mission) and in MissionConfig by number: Easy 0,
/// Normal 1, Hard 2.
/// </summary>
public enum MissionLevel : int
{
    Easy = 0,
    Normal = 1,
    Hard = 2
}
