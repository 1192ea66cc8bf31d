/*
 * Drops the z component of a Vector3 to make a Vector2.
 */
using UnityEngine;

public static class Vector2Extensions
{
    public static Vector2 ToVector2(this Vector3 value)
    {
        return new Vector2(value.x, value.y);
    }
}
