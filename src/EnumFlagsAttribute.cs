/*
 * Marker attribute with no data, placed on enum fields such as Transition.transition.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
    public EnumFlagsAttribute()
    {}
}
