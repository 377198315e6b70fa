// Stand-in for the consent (GDPR) server: prints and keeps each request, and answers it as accepted.
using System;
using System.Collections.Generic;

public static class ConsentServer
{
    public static readonly List<string> Requests = new List<string>();

    public static bool Post(string endpoint, string userId)
    {
        Requests.Add(endpoint + " " + userId);
        Console.WriteLine("[consent server] " + endpoint + " user " + userId);
        return true;
    }
}
