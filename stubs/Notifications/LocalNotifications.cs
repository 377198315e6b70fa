// Stand-in for the OS local notifications (Android alarm + notification manager): prints and keeps what is scheduled or cancelled.
using System;
using System.Collections.Generic;

public static class LocalNotifications
{
    public class Scheduled
    {
        public int id;
        public DateTime fireTime;
    }

    public static readonly Dictionary<int, Scheduled> Pending = new Dictionary<int, Scheduled>();

    public static void Schedule(int id, string title, string body, DateTime fireTime)
    {
        Pending[id] = new Scheduled { id = id, fireTime = fireTime };
        Console.WriteLine("[OS notifications] schedule " + id + " at " + fireTime.ToString("u") + ": " + title + " / " + body);
    }

    public static void CancelAll()
    {
        Pending.Clear();
        Console.WriteLine("[OS notifications] cancel all");
    }
}
