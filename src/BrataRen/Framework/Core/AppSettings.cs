namespace BrataRen.Framework.Core
{
  public static class AppSettings
  {
    /// <summary>
    /// The app id of GGAppConfig, set by GGApp.Init.
    /// </summary>
    public static string bundleIdentifier { get; internal set; }
  }
}
