/*
 * Field-less flag marked single-entity; CreateTowerSystem sets it through pool.isBoard.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.PaintTower.Entitas
{
    [Game]
    [SingleEntity]
    public class BoardComponent : IComponent
    {
    }
}
