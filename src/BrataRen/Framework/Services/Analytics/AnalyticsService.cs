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
      Dictionary<string, string> revenueEvent = new Dictionary<string, string>(i_parameters ?? new Dictionary<string, string>());
      revenueEvent["implementation"] = i_implementation;
      revenueEvent["amount"] = i_amount.ToString();
      return revenueEvent;
    }

    public void TrackRevenue(int amount, Dictionary<string, string> parameters = null)
    {
      Dictionary<string, string> data = new Dictionary<string, string>(parameters ?? new Dictionary<string, string>());
      data["amount"] = amount.ToString();
      AnalyticsBackend.Send(applicationId, "revenue", data);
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
