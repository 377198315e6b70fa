/*
 * Gives access to user and device identifiers. Platform IDs come as Assign and Get pairs whose
 * Assign returns a bool, and further IDs can be added through registered IIDProvider instances and
 * read back by key with GetID.
 */
using BrataRen.Framework.Core.Service;
using BrataRen.Framework.Services.IDService;

namespace BrataRen.Framework.Services.IDService
{
  public interface IIDService : IService
  {
    string GetGarvomexUserID();
    string GetGGDeviceID();

    bool AssignGameCenterID(string i_gamecenterID);
    string GetGameCenterID();

    bool AssignGooglePlayID(string i_googleplayID);
    string GetGooglePlayID();

    bool AssignFacebookID(string i_facebookID);
    string GetFacebookID();

    bool AssignAmazonID(string i_amazonID);
    string GetAmazonID();

    string GetNativeDeviceID();

    string GetIDFA();

    void RegisterIDProvider(IIDProvider i_idProvider);
    string GetID(string i_idKey);
  }
}
