using UnityEngine;

/// <summary>
/// Run-wide state of a stage: the HUD canvas and the boosters in use.
/// </summary>
public static class GameManager
{
	public static Canvas MainCanvas { get; set; }

	public static bool EnableBoosterDamage { get; set; }
	public static bool EnableBoosterMana { get; set; }
	public static bool EnableBoosterShield { get; set; }

	public static bool BoosterEquipped
	{
		get { return EnableBoosterDamage || EnableBoosterMana || EnableBoosterShield; }
	}

	public static void ResetBoosters()
	{
		EnableBoosterDamage = false;
		EnableBoosterMana = false;
		EnableBoosterShield = false;
	}
}
