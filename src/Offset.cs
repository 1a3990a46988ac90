/*
 * Two fixed platform offsets shared as static values.
 */
using UnityEngine;

public static class Offset
{
    public static readonly float PlatformBorder = 0.4f;
    public static readonly float PlatformGround = 0.55f;
}
