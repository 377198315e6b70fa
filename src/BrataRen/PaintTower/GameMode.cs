/*
 * Game modes; NONE is 0, the default when unset.
 */
namespace BrataRen.PaintTower
{
    public enum GameMode
    {
        NONE,
        SINGLE,
        LEVEL
    }
}
