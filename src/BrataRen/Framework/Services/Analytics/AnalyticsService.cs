/*
 * Forwards events and data deletion to AnalyticsBackend under an application id read from the
 * Context in Awake; the other IAnalyticsService members do nothing.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Analytics
{
  /// <summary>
  /// Sends events to the analytics backend under the Context's application id.
  /// </summary>
  public class AnalyticsService : IAnalyticsService
  {
    private string applicationId;

    public void Awake()
    {
      // The as cast leaves the id null when the Context holds no string under that key, and calls
      // made before Awake also pass a null id.
      applicationId = Context.Context.GetInstance().GetData(AnalyticsServiceConsts.Context.NAME,
        AnalyticsServiceConsts.Context.KEY__APPLICATION_ID) as string;
    }

    public void Start()
    {
    }

    public void Destroy()
    {
    }

    public object CreateServerRevenueEvent(string i_implementation, int i_amount, Dictionary<string, string> i_parameters = null)
    {
      return null;
    }

    public void TrackRevenue(int amount, Dictionary<string, string> parameters = null)
    {
    }

    public void TrackEvent(string eventName, Dictionary<string, string> eventData = null)
    {
      AnalyticsBackend.Send(applicationId, eventName, eventData);
    }

    public void PublishEvent(AnalyticsImplementationEvent e)
    {
    }

    public void DestroyAnalyticsData()
    {
      AnalyticsBackend.DeleteData(applicationId);
    }
  }
}
