/*
 * Static string-keyed event bus: each event name maps to a list of callbacks, and publishing calls
 * each one with that name. Publishing a null or never-subscribed name only logs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BrataRen.Tutorial {
	public static class TutorialBus {
		private static readonly Dictionary<string, List<Action<string> > > tutorialEvents = new Dictionary<string, List<Action<string> > >();

		public static void PublishGameEvent(string e)
		{
			// A name whose subscribers were all removed keeps its key, so it passes this check and
			// simply calls nothing.
			if (e == null || !tutorialEvents.ContainsKey(e)) {
				Debug.Log ("<color=red>ERROR: </color> Tutorial Event " + e + " is not published.");
				return;
			}

			// Invokes a copy of the list so a handler can subscribe or unsubscribe during
			// publishing without changing the list being enumerated.
			List<Action<string> > invocationList = new List<Action<string> >(tutorialEvents[e]);

			foreach (Action<string> a in invocationList)
			{
				a(e);
			}
		}

		/// <summary>
		/// Add a Action for the event e
		/// </summary>
		public static void SubscribeGameEvent(string e, Action<string> a)
		{
			if (!tutorialEvents.ContainsKey(e))
				tutorialEvents.Add(e, new List<Action<string> >());

			// Duplicates are not filtered, so an action added twice runs twice per publish.
			tutorialEvents[e].Add(a);
		}

		/// <summary>
		/// Unsubscribes event e from action a
		/// </summary>
		public static void UnSubscribeGameEvent(string e, Action<string> a)
		{
			if (tutorialEvents.ContainsKey(e))
				tutorialEvents[e].Remove(a);
		}
	}
}
