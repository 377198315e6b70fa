using System;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.DataPolicy;

namespace BrataRen.Framework.Core.App
{
  /// <summary>
  /// What the app hands to GGApp.Init: its id, the A/B test callbacks and the action that deletes
  /// the player's data from the device.
  /// </summary>
  public class GGAppConfig
  {
    public readonly string appId;
    public readonly Action<ABTestInstanceData> onABRegisterSuccess;
    public readonly Action onABTestBootFlowCompleted;
    public readonly GDPRClientServiceConsts.DeleteDataFromDevice deleteDataFromDevice;

    public GGAppConfig(string i_appId, Action<ABTestInstanceData> i_onABRegisterSuccess, Action<int, string> i_onABRegisterFail,
                       Action<string, string> i_onABExitTest, Action i_onABTestBootFlowCompleted,
                       GDPRClientServiceConsts.DeleteDataFromDevice i_deleteDataFromDevice)
    {
      appId = i_appId;
      onABRegisterSuccess = i_onABRegisterSuccess;
      onABTestBootFlowCompleted = i_onABTestBootFlowCompleted;
      deleteDataFromDevice = i_deleteDataFromDevice;
    }
  }
}
