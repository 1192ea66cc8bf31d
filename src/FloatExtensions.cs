/*
 * Folds an angle into the range -360 to 360 by whole turns, so 725 becomes 5.
 */
using UnityEngine;

public static class FloatExtensions
{
    public static float AngleNormalize(this float angle)
    {
        while (angle > 360)
            angle -= 360;
        while (angle < -360)
            angle += 360;

        return angle;
    }
}
