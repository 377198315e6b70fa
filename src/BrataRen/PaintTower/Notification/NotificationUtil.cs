namespace BrataRen.PaintTower.Notification
{
    /// <summary>
    /// Reschedules the retention notifications of the Context's list from now.
    /// </summary>
    public static class NotificationUtil
    {
        public static void ResetTimers()
        {
            ResetNotifications();
        }

        public static void ResetNotifications()
        {
            GameServices.NotificationManager.RegisterNotificationService();
        }
    }
}
