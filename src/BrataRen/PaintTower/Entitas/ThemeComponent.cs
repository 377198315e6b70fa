/*
 * Single-entity holder for a pending theme, consumed by ChangeThemeSystem.
 */
using Entitas;
using Entitas.CodeGenerator;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas
{
    [Game]
    [SingleEntity]
    public class ThemeComponent : IComponent
    {
        public ThemeData themeData;
    }
}
