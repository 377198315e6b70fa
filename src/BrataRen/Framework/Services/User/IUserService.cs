/*
 * Read access to the current user's identifiers and to whether this is the first install.
 */
using BrataRen.Framework.Core.Service;

namespace BrataRen.Framework.Services.User
{
    public interface IUserService : IService
    {
        string GetUserID();
        string GetIDFA();
        bool IsFirstInstall();
        string GetDeviceID();
    }
}
