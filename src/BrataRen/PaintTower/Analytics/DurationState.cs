/*
 * Tracked duration states; NOT_RUNNING, value 0, is the default when unset.
 */
namespace BrataRen.PaintTower.Analytics
{
    public enum DurationState
    {
        NOT_RUNNING,
        RUNNING,
        PAUSED,
        STOPPED
    }
}
