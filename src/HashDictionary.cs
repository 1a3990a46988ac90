/*
 * Each hash is computed once, when the class is first used, so callers pass an int to
 * Animator.Play instead of hashing a state name on every call.
 */
using UnityEngine;

/// <summary>
/// Hashes of the animator state names the game plays with Animator.Play.
/// </summary>
public static class HashDictionary
{
    /// <summary>
    /// A hash depends only on the exact string, so a state renamed in an animator controller needs
    /// its string changed here too.
    /// </summary>
    public static readonly int Appear = Animator.StringToHash("Appear");
    public static readonly int Close = Animator.StringToHash("Close");
    public static readonly int Disappear3Stars = Animator.StringToHash("Disappear3Stars");
    public static readonly int Fly = Animator.StringToHash("Fly");
    public static readonly int Idle = Animator.StringToHash("Idle");
    public static readonly int Normal = Animator.StringToHash("Normal");
    public static readonly int Open = Animator.StringToHash("Open");
    public static readonly int Special = Animator.StringToHash("Special");
    public static readonly int Stun1 = Animator.StringToHash("Stun1");
    public static readonly int Unlock = Animator.StringToHash("Unlock");
    public static readonly int Upgrade = Animator.StringToHash("Upgrade");
}
