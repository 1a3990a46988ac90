using UnityEngine;

/// <summary>
/// Settings asset of a bird enemy for one level, handed out by ConfigFactory.
/// </summary>
public class BirdConfig : ScriptableObject
{
}
