using System;
using System.Collections.Generic;
using BrataRen.Framework.Core.EventSystem;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.DataPolicy;
using BrataRen.Framework.Services.User;

namespace BrataRen.Framework.Core.App
{
  /// <summary>
  /// Boots the framework: registers its services, registers the A/B test, dispatches
  /// "ggapp-init-complete", then runs the consent boot step ("gdpr-boot-complete" once answered).
  /// </summary>
  public static class GGApp
  {
    public static GGEnvironment Environment { get; private set; }

    /// <summary>
    /// i_extraServices (may be null) are registered along with the framework's own.
    /// </summary>
    public static void Init(GGAppConfig i_config, Dictionary<Type, IService> i_extraServices)
    {
      Environment = GGEnvironment.PRODUCTION;
      AppSettings.bundleIdentifier = i_config.appId;
      GDPRClientService gdprClientService = new GDPRClientService(i_config.deleteDataFromDevice);
      Dictionary<Type, IService> services = new Dictionary<Type, IService> {
        { typeof(IPersistencyService), new PersistencyService() },
        { typeof(IUserService), new UserService() },
        { typeof(IAnalyticsService), new AnalyticsService() },
        { typeof(IGDPRClientService), gdprClientService },
      };
      if (i_extraServices != null)
      {
        foreach (KeyValuePair<Type, IService> pair in i_extraServices)
        {
          services[pair.Key] = pair.Value;
        }
      }
      ServiceLocator.Instance.LoadServices(services);

      if (i_config.onABRegisterSuccess != null)
      {
        i_config.onABRegisterSuccess(new ABTestInstanceData());
      }
      if (i_config.onABTestBootFlowCompleted != null)
      {
        EventDispatcher.AddEventListener(GDPRClientServiceConsts.GGEvent.GDPR_BOOT_CHECKS_COMPLETE,
          (i_type, i_payload) => i_config.onABTestBootFlowCompleted(), true);
      }
      EventDispatcher.DispatchEvent("ggapp-init-complete", null);
      gdprClientService.RunBootChecks();
    }
  }
}
