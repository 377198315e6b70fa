using BrataRen.Framework.Core;

namespace BrataRen.Framework.Services.IDService
{
  /// <summary>
  /// Consts for IDService and components
  /// </summary>
  public static class IDServiceConsts
  {
    public const string SDK_VERSION = "0.1.0";
    public const string SLUG        = "ID";

    /// <summary>
    /// Persistency group terms to store related to ID Service.
    /// All constants that define where to store the data user must be here.
    /// </summary>
    internal const string PERSISTENCY__ID_MAP = "sttg/id/idmap";

    /// <summary>
    /// Context definition for IDService
    /// </summary>
    public static class Context
    {
      /// <summary>
      /// The name
      /// </summary>
      public const string NAME = "ctx/idservice";

      /// <summary>
      /// Context Keys GG ID Service
      /// </summary>
      public const string GG_DEVICE_ID              = "ggdeviceid";
    }

    /// <summary>
    /// Definition of the available ID storable
    /// </summary>
    public static class ID_TYPES
    {
      /// <summary>
      /// These type strings key the ID map, and changing one orphans stored IDs.
      /// </summary>
      public const string GG_DEVICE_ID              = "ggdevice_id";
      public const string APPLE_GAME_CENTER_ID      = "apple_gamecenter_id";
      public const string GOOGLE_PLAY_ID            = "google_play_id";
      public const string FACEBOOK_ID               = "facebook_id";
      public const string AMAZON_ID                 = "amazon_id";
    }
  }
}
