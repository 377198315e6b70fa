using UnityEngine;

/// <summary>
/// A colour as hue, saturation and brightness; the game only passes it into a component and never reads it.
/// </summary>
public struct HSBColor
{
    public HSBColor(Color col) { }
}
