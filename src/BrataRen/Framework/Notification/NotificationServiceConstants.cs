namespace BrataRen.Framework.Notification
{
  public static class NotificationServiceConstants
  {
    /// <summary>
    /// Context keys; the value under NOTIFICATIONS is a NotificationData[].
    /// </summary>
    public const string CONTEXT_NAME = "NotificationService";
    public const string NOTIFICATIONS = "Notifications";
  }
}
