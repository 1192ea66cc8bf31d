/*
 * Helpers that scan a list of Int2 cells one by one, for bounds, membership and whether a
 * rectangle is free.
 */
using System.Collections.Generic;
using UnityEngine;
 
public static class Int2ListExtensions 
{
    public static Int2 GetMin(this List<Int2> data)
	{
		// An empty list returns Int2.max unchanged; in the same way GetMax returns Int2.min.
		Int2 min = Int2.max;
        foreach (var a in data)
        {
			min = Int2.Min(min, a);
        }
		return min;
	}

	public static Int2 GetMax(this List<Int2> data)
	{
		Int2 max = Int2.min;
        foreach (var a in data)
        {
			max = Int2.Max(max, a);
        }
		return max;
	}

	public static bool Has(this List<Int2> data, Int2 element)
	{
	    foreach (var a in data)
	    {
	        if (a.Equals(element))
				return true;
	    }
	    return false;
	}

	public static bool Has(this List<Int2> data, int x, int y)
	{
	    foreach (var a in data)
	    {
	        if (a.Equals(x, y))
				return true;
	    }
	    return false;
	}

	/// <summary>
	/// Tests every cell from (xPos, yPos) up to but not including (xPos + xSize, yPos + ySize); for
	/// example, 2 by 1 at (3, 4) checks (3, 4) and (4, 4). A zero or negative size checks nothing
	/// and returns true.
	/// </summary>
	public static bool Fits(this List<Int2> data, int xPos, int yPos, int xSize, int ySize)
    {
        for (int r = yPos; r < yPos + ySize; r++)
        {
            for (int c = xPos; c < xPos + xSize; c++)
            {
				if (data.Has(c, r))
					return false;
            }
        }
        return true;
    }
}
