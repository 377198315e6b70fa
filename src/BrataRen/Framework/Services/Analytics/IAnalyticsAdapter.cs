using BrataRen.Framework.Core.Service;
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Analytics
{
  public interface IAnalyticsAdapter
  {
    void SetService( AnalyticsService i_service );
    IAnalyticsService GetService();


    /// <summary>
    /// The amount is in cents, as in TrackRevenue; for example, 0.99 in currency is passed as 99.
    /// </summary>
    object CreateServerRevenueEvent( int i_amount, Dictionary<string, string> i_parameters = null );

    /// <summary>
    /// Track revenue events in 3th parth API
    /// </summary>
    /// <param name="i_amount">Revenue that will be tracked, in cents</param>
    /// <param name="i_parameters">Metadata with extra data to fill third party's API logic</param>
    void TrackRevenue( int i_amount, Dictionary<string, string> i_parameters = null );

    /// <summary>
    /// Track every event happened on game.
    /// </summary>
    /// <param name="i_eventName">Event identifier</param>
    /// <param name="i_eventData">Metadata with extra data to fill third party's API logic</param>
    void TrackEvent( string i_eventName, Dictionary<string, string> i_eventData = null );
    /// <summary>
    /// The value is a Func, so it is produced each time it is invoked rather than captured once at
    /// registration.
    /// </summary>
    void AddConfigFromContext( string i_key, Func<string> i_data );
    void RemoveConfigFromContext( string i_key );
    void Start();
    void Awake();
    void Destroy();
    bool IsReady();
    /// <summary>
    /// This id tells adapters apart when one service holds several of them.
    /// </summary>
    string GetImplementationId();
    void DestroyAnalyticsData();
  }
}
