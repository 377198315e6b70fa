using System;
using System.Collections.Generic;

namespace BrataRen.PaintTower.Bus {
	/// <summary>
	/// Synchronous game event bus; a payload may be null.
	/// </summary>
	public static class SimpleBus {
		private static readonly Dictionary<GameEvent, List<Action<Dictionary<string, object> > > > gameEvents = new Dictionary<GameEvent, List<Action<Dictionary<string, object> > > >();

		public static void PublishGameEvent(GameEvent e, Dictionary<string, object> data)
		{
			if (!gameEvents.ContainsKey(e))
				return;

			// Iterates over a copy, so handlers can subscribe or unsubscribe during dispatch.
			foreach (Action<Dictionary<string, object> > a in new List<Action<Dictionary<string, object> > >(gameEvents[e]))
			{
				a(data);
			}
		}

		public static void SubscribeGameEvent(GameEvent e, Action<Dictionary<string, object> > a)
		{
			if (!gameEvents.ContainsKey(e))
				gameEvents.Add(e, new List<Action<Dictionary<string, object> > >());

			gameEvents[e].Add(a);
		}

		public static void UnSubscribeGameEvent(GameEvent e, Action<Dictionary<string, object> > a)
		{
			if (gameEvents.ContainsKey(e))
				gameEvents[e].Remove(a);
		}
	}
}
