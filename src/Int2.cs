/*
 * A serializable pair of ints with fixed constants, equality checks, an in-place Add and
 * component-wise Min and Max.
 */
using System;
using UnityEngine;

[Serializable]
public struct Int2
{
    [SerializeField]
    public int x, y;

    public static readonly Int2 zero = new Int2(0, 0);
    public static readonly Int2 one = new Int2(1, 1);
    public static readonly Int2 min = new Int2(int.MinValue, int.MinValue);
    public static readonly Int2 max = new Int2(int.MaxValue, int.MaxValue);

    public Int2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public bool Equals(Int2 a)
    {
        return x == a.x && y == a.y;
    }


    public bool Equals(int x, int y)
    {
        return this.x == x && this.y == y;
    }

    /// <summary>
    /// Add mutates this struct, so calling it on a copy, such as a readonly static field, leaves
    /// the original unchanged.
    /// </summary>
    public void Add(Int2 a)
    {
        this.x += a.x;
        this.y += a.y;
    }

    /// <summary>
    /// Each axis is chosen on its own: Min((1,5),(3,2)) gives (1,2), and Max of the same pair gives
    /// (3,5).
    /// </summary>
    public static Int2 Min(Int2 a, Int2 b)
    {
        Int2 ret = a;
        if (b.x < ret.x) ret.x = b.x;
        if (b.y < ret.y) ret.y = b.y;
        return ret;
    }

    public static Int2 Max(Int2 a, Int2 b)
    {
        Int2 ret = a;
        if (b.x > ret.x) ret.x = b.x;
        if (b.y > ret.y) ret.y = b.y;
        return ret;
    }
}
