using UnityEngine;

/// <summary>
/// Settings asset of a soldier enemy for one level and difficulty, handed out by ConfigFactory.
/// </summary>
public class SoldierConfig : ScriptableObject
{
}
