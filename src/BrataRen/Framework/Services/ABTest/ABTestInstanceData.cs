namespace BrataRen.Framework.Services.ABTest
{
  /// <summary>
  /// The A/B test the player was registered in; handed to the app's register-success callback.
  /// </summary>
  public class ABTestInstanceData
  {
  }
}
