using System;
using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.User
{
  /// <summary>
  /// The player's id, made on the first launch and kept in the persistency service; it serves as
  /// the device id too.
  /// </summary>
  public class UserService : IUserService
  {
    private const string PERSISTENCY__USER_ID = "user_id";

    [ServiceDependency(typeof(IPersistencyService))]
    private readonly IPersistencyService persistenceService;

    private string userId;
    private bool firstInstall;

    public void Awake()
    {
      firstInstall = !persistenceService.HasKey(PERSISTENCY__USER_ID);
      if (firstInstall)
      {
        persistenceService.SetString(PERSISTENCY__USER_ID, Guid.NewGuid().ToString("N"), true);
      }
      userId = persistenceService.GetString(PERSISTENCY__USER_ID, null);
    }

    public void Start()
    {
    }

    public void Destroy()
    {
    }

    public string GetUserID()
    {
      return userId;
    }

    public string GetIDFA()
    {
      return string.Empty;
    }

    public bool IsFirstInstall()
    {
      return firstInstall;
    }

    public string GetDeviceID()
    {
      return userId;
    }
  }
}
