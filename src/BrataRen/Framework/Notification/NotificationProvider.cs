using System;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Notifications;

namespace BrataRen.Framework.Notification
{
  /// <summary>
  /// Schedules the Context's local notifications with the OS, each by its id.
  /// </summary>
  public class NotificationProvider : IService, INotification
  {
    private bool enabled = true;

    /// <summary>
    /// Turning notifications off cancels the scheduled ones.
    /// </summary>
    public bool isEnabled
    {
      get { return enabled; }
      set
      {
        enabled = value;
        if (!enabled)
        {
          LocalNotifications.CancelAll();
        }
      }
    }

    public void Awake()
    {
    }

    public void Start()
    {
    }

    public void Destroy()
    {
    }

    /// <summary>
    /// Cancels what is scheduled, then (if enabled) schedules every notification of the Context
    /// list again, each its delay from now.
    /// </summary>
    public void RegisterNotificationService()
    {
      LocalNotifications.CancelAll();
      NotificationData[] notifications = Context.Context.GetInstance().GetData(
        NotificationServiceConstants.CONTEXT_NAME, NotificationServiceConstants.NOTIFICATIONS) as NotificationData[];
      if (!enabled || notifications == null)
      {
        return;
      }
      foreach (NotificationData notification in notifications)
      {
        LocalNotifications.Schedule((int)notification.id, notification.title, notification.body,
          DateTime.Now.AddMilliseconds(notification.delayMs));
      }
    }
  }
}
