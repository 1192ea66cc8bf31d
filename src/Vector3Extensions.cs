/*
 * Vector helpers that widen a Vector2 to three dimensions, multiply two vectors component by
 * component, and add random jitter around a point.
 */
using UnityEngine;

public static class Vector3Extensions
{
    /// <summary>
    /// Without a z argument, the z component is 0.
    /// </summary>
    public static Vector3 ToVector3(this Vector2 value)
    {
        return new Vector3(value.x, value.y);
    }

    public static Vector3 ToVector3(this Vector2 value, float z)
    {
        return new Vector3(value.x, value.y, z);
    }

    public static Vector3 Multiply(this Vector3 v, Vector3 multy)
    {
        return new Vector3(v.x * multy.x, v.y * multy.y, v.z * multy.z);
    }

    public static Vector3 RandomOffset(this Vector3 v, float rangeX, float rangeY, float rangeZ)
    {
        return v.RandomOffset(new Vector3(rangeX, rangeY, rangeZ));
    }

    /// <summary>
    /// Each axis moves by a uniform random value within plus or minus its range, so a range of (1,
    /// 0, 0) jitters only x.
    /// </summary>
    public static Vector3 RandomOffset(this Vector3 v, Vector3 range)
    {
        return v + new Vector3(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y), Random.Range(-range.z, range.z));
    }
}
