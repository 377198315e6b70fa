/*
 * Power-up kinds, numbered 0 to 2 in declaration order.
 */
namespace BrataRen.PaintTower.Entitas
{
    public enum PowerupType
    {
        HAMMER,
        FREEZE,
        MULTIPLAYER_5
    }
}
