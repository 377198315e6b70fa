using BrataRen.Framework.Core.Service;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Analytics
{
  public interface IAnalyticsService : IService
  {
    /// <summary>
    /// i_implementation picks the adapter that builds the event, and i_amount is in cents.
    /// </summary>
    object CreateServerRevenueEvent( string i_implementation, int i_amount, Dictionary<string, string> i_parameters = null );

    /// <summary>
    /// Track revenue events in 3th parth API
    /// </summary>
    /// <param name="amount">Revenue that will be tracked, in cents</param>
    /// <param name="parameters">Metadata with extra data to fill third party's API logic</param>
    void TrackRevenue( int amount, Dictionary<string, string> parameters = null );

    /// <summary>
    /// Track every event happened on game.
    /// </summary>
    /// <param name="eventName">Event identifier</param>
    /// <param name="eventData">Metadata with extra data to fill third party's API logic</param>
    void TrackEvent( string eventName, Dictionary<string, string> eventData = null );
    /// <summary>
    /// Sends an event to the adapters; this is separate from TrackEvent, which takes a name and a
    /// string map.
    /// </summary>
    void PublishEvent( AnalyticsImplementationEvent e );
    void DestroyAnalyticsData();
  }
}
