/*
 * Wraps GameServices.Analytics.TrackEvent: every helper builds a string-to-string payload and
 * routes it through SendEvent, which stamps the stored game index onto it before sending.
 */
using System;
using System.Collections.Generic;

public static class AnalyticsUtils
{
    public static void SendEvent (string eventName, Dictionary<string,string> eventData = null)
	{
		if (eventData == null)
			eventData = new Dictionary<string,string>();
		// Adds into the caller's dictionary, so a passed map gains a gameindex entry, and Add
		// throws if the map already holds that key; a missing stored value sends 0.
		eventData.Add("gameindex", GameServices.DB.GetInt ("gameindex", 0).ToString ());
        GameServices.Analytics.TrackEvent (eventName, eventData); 
    }

    public static void SendUIEvent (string type, string screen)
    {
		// ms_timestamp holds milliseconds since the Unix epoch.
		SendEvent ("ui", new Dictionary<string,string> { { "type", type }, { "screen", screen }, { "ms_timestamp", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString() } });
    }

	public static void SendStartEvent (string type)
	{
		SendEvent ("start", new Dictionary<string,string> { { "type", type } });
	}



	public static void SendEndEvent (string type, float duration)
	{
		SendEvent ("endgame", new Dictionary<string,string> { { "type", type }, { "duration", duration.ToString() } });
	}

	public static void SendTutorialEvent(string tutorialStep, string transitionEvent, string tutorialName="")
	{
		SendEvent ("tutorial_funnel", new Dictionary<string,string> { { "step", tutorialStep }});
	}
}
