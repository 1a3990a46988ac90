/*
 * Turns the names of animator parameters into int ids once, with Animator.StringToHash, when the
 * class is first used, so callers pass an int instead of hashing a string on each call. Each field
 * is read-only, so the same value is used everywhere. Null, set to 0, sits beside the hashed names
 * but is not hashed from any name.
 */
using UnityEngine;

/// <summary>
/// Hashes of the animator parameters (triggers and bools) the game sets.
/// </summary>
public static class TriggerHelper
{
    /// <summary>
    /// No trigger: the value a pending-trigger field holds when nothing is to be set.
    /// </summary>
    public static readonly int Null = 0;

    /// <summary>
    /// Each string must match a parameter name in the animator controllers letter for letter,
    /// because the id is the hash of that exact string. A field can be renamed freely, but changing
    /// the string breaks the link to the parameter without any error.
    /// </summary>
    public static readonly int AirAttack = Animator.StringToHash("AirAttack");
    public static readonly int Appear = Animator.StringToHash("Appear");
    /// <summary>
    /// The hashes of Attack1 to Attack5 are not consecutive numbers, so code cannot get the next
    /// attack by adding to an id and must use these fields.
    /// </summary>
    public static readonly int Attack1 = Animator.StringToHash("Attack1");
    public static readonly int Attack2 = Animator.StringToHash("Attack2");
    public static readonly int Attack3 = Animator.StringToHash("Attack3");
    public static readonly int Attack4 = Animator.StringToHash("Attack4");
    public static readonly int Attack5 = Animator.StringToHash("Attack5");
    public static readonly int BeHit = Animator.StringToHash("BeHit");
    public static readonly int Broken = Animator.StringToHash("Broken");
    public static readonly int Collect = Animator.StringToHash("Collect");
    public static readonly int Die = Animator.StringToHash("Die");
    public static readonly int Disappear = Animator.StringToHash("Disappear");
    public static readonly int DoubleJump = Animator.StringToHash("DoubleJump");
    public static readonly int DoubleJumpAttack = Animator.StringToHash("DoubleJumpAttack");
    public static readonly int Down = Animator.StringToHash("Down");
    public static readonly int Fall = Animator.StringToHash("Fall");
    public static readonly int FallSlide = Animator.StringToHash("FallSlide");
    public static readonly int Grab = Animator.StringToHash("Grab");
    public static readonly int Grabbed = Animator.StringToHash("Grabbed");
    public static readonly int HasGun = Animator.StringToHash("HasGun");
    public static readonly int HitHole = Animator.StringToHash("HitHole");
    public static readonly int Hp = Animator.StringToHash("Hp");
    public static readonly int Jump = Animator.StringToHash("Jump");
    public static readonly int On = Animator.StringToHash("On");
    public static readonly int Shoot = Animator.StringToHash("Shoot");
    public static readonly int Skill = Animator.StringToHash("Skill");
    public static readonly int Slip = Animator.StringToHash("Slip");
    public static readonly int Stand = Animator.StringToHash("Stand");
    public static readonly int Stun = Animator.StringToHash("Stun");
    public static readonly int Stun1 = Animator.StringToHash("Stun1");
    public static readonly int Stun2 = Animator.StringToHash("Stun2");
    public static readonly int Throw = Animator.StringToHash("Throw");
    public static readonly int Walk = Animator.StringToHash("Walk");
    public static readonly int WalkAttack = Animator.StringToHash("WalkAttack");
}
