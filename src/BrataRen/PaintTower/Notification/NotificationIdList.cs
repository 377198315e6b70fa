/*
 * Retention notification ids, each member pinned to its own integer from 1 to 6.
 */
namespace BrataRen.PaintTower.Notification
{
    public enum NotificationIdList
    {
        Day1Retention1 = 1,
        Day1Retention2 = 2,
        Day1Retention3 = 3,
        Day1Retention4 = 4,
        Day7Retention1 = 5,
        Day15Retention1 = 6
    }
}
