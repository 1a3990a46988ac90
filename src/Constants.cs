using UnityEngine;

public static class Constants
{
	/// <summary>
	/// Ids of the project's sorting layers, for Renderer.sortingLayerID.
	/// </summary>
	public static readonly int SortingLayerCharacterID = SortingLayer.NameToID("Character");
	public static readonly int SortingLayerUIID = SortingLayer.NameToID("UI");
}
