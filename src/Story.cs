using UnityEngine;

/// <summary>
/// The story scene of the first launch: once the story has played, the player goes into stage 1,
/// as Loading sends a player who has not unlocked the shop. The story's art and animation are the
/// scene's own.
/// </summary>
public class Story : MonoBehaviour
{
    /// <summary>
    /// How long the story plays, in seconds.
    /// </summary>
    [SerializeField]
    private float _length;

    private void Start()
    {
        gameObject.DelayCall(_length, OnStoryPlayed);
    }

    private void OnStoryPlayed()
    {
        StageSelection.PlayStage(1, 1);
    }
}
