/*
 * Two classes declared with no fields or members.
 */
namespace BrataRen.Framework.Services.Analytics
{
  public class AnalyticsImplementationEvent
  {
  }

  public class Event
  {
  }
}
