using System;
using UnityEngine;

/// <summary>
/// A colour as hue, saturation and brightness (each 0 to 1) plus alpha.
/// </summary>
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(Color col)
    {
        float max = Math.Max(col.r, Math.Max(col.g, col.b));
        float d = max - Math.Min(col.r, Math.Min(col.g, col.b));
        float hue = d == 0f ? 0f : max == col.r ? (col.g - col.b) / d : max == col.g ? 2f + (col.b - col.r) / d : 4f + (col.r - col.g) / d;
        h = (hue / 6f + 1f) % 1f;
        s = max == 0f ? 0f : d / max;
        b = max;
        a = col.a;
    }
}
