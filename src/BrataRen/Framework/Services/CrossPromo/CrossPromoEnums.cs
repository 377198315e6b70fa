/*
 * Each enum has None as its first member, value 0, so an unset field of these types reads as None.
 */
using BrataRen.Framework.Core.Service;
using BrataRen.Framework.Services.CrossPromo;

namespace BrataRen.Framework.Services.CrossPromo
{
  public enum BannerPosition
  {
    None,
    Top,
    Bottom
  }

  public enum CreativeType
  {
    None,
    Image,
    Video
  }

  public enum CrossPromoType
  {
    None,
    Banner,
    Interstitial,
    Menu_Item
  }
}
