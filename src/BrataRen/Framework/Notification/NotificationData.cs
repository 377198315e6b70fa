using BrataRen.PaintTower.Notification;

namespace BrataRen.Framework.Notification
{
  /// <summary>
  /// One local notification; it fires delayMs milliseconds after it is scheduled.
  /// </summary>
  public class NotificationData
  {
    public readonly NotificationIdList id;
    public readonly string title;
    public readonly string body;
    public readonly long delayMs;

    public NotificationData(NotificationIdList i_id, string i_title, string i_body, long i_delayMs)
    {
      id = i_id;
      title = i_title;
      body = i_body;
      delayMs = i_delayMs;
    }
  }
}
