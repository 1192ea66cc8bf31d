/*
 * Adds a Color extension that returns a new color with only the alpha replaced.
 */
using UnityEngine;

public static class ColorExtensions
{
    public static Color ToAlpha(this Color color, float alpha)
    {
        return new Color( color.r, color.g, color.b, alpha);
    }
}
