/*
 * Declares the analytics provider contract: building a server revenue event, tracking revenue
 * amounts, and tracking named events with optional string parameter maps.
 */
using Newtonsoft.Json.Linq;

using System.Collections.Generic;

namespace BrataRen.Framework.Services.Analytics
{
	public interface IAnalytics : IProvider
	{
		object CreateServerRevenueEvent( string i_implementation, int i_amount, Dictionary<string,string> i_parameters = null);

		void TrackRevenue( int amount, Dictionary<string,string> parameters = null);

		void TrackEvent( string eventName, Dictionary<string,string> eventData = null);
	}
}
