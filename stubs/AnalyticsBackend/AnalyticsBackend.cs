// Stand-in for the analytics backend (event collection server): prints and keeps the events it receives.
using System;
using System.Collections.Generic;
using System.Linq;

public static class AnalyticsBackend
{
    public class Received
    {
        public string appId;
        public string name;
        public Dictionary<string, string> data;
    }

    public static readonly List<Received> Events = new List<Received>();

    public static void Send(string appId, string name, Dictionary<string, string> data)
    {
        Events.Add(new Received { appId = appId, name = name, data = data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data) });
        Console.WriteLine("[analytics] " + name + (data == null ? "" : " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
    }

    public static void DeleteData(string appId)
    {
        Events.RemoveAll(e => e.appId == appId);
        Console.WriteLine("[analytics] data of " + appId + " deleted");
    }
}
