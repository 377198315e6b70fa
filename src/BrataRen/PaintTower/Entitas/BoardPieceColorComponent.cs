/*
 * Single-entity component holding one HSBColor value in the game pool.
 */
using UnityEngine;
using Entitas;
using Entitas.CodeGenerator;


namespace BrataRen.PaintTower.Entitas
{
    [Game]
    [SingleEntity]
    public class BoardPieceColorComponent : IComponent
    {
        public HSBColor color;
    }
}
