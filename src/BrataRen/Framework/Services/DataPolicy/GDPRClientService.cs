using System.Collections.Generic;
using BrataRen.Framework.Core.EventSystem;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.DataPolicy.UI;
using BrataRen.Framework.Services.User;

namespace BrataRen.Framework.Services.DataPolicy
{
  /// <summary>
  /// The player's consent: asked through GDPRDialogController until answered, kept in the
  /// persistency service, reported to the consent server and announced through EventDispatcher.
  /// </summary>
  public class GDPRClientService : IGDPRClientService
  {
    [ServiceDependency(typeof(IPersistencyService))]
    private readonly IPersistencyService persistenceService;

    [ServiceDependency(typeof(IUserService))]
    private readonly IUserService userService;

    private readonly GDPRClientServiceConsts.DeleteDataFromDevice deleteDataFromDevice;
    private ConsentStatus status;
    private bool bootChecksComplete;

    public GDPRClientService(GDPRClientServiceConsts.DeleteDataFromDevice i_deleteDataFromDevice)
    {
      deleteDataFromDevice = i_deleteDataFromDevice;
    }

    public void Awake()
    {
      status = (ConsentStatus)persistenceService.GetInt(GDPRClientServiceConsts.PERSISTENCY__DATA_POLICY_CONSENT_STATUS, (int)ConsentStatus.NO_RESPONSE);
    }

    public void Start()
    {
    }

    public void Destroy()
    {
    }

    /// <summary>
    /// Boot step: shows the consent dialog while there is no answer, else reports the boot checks
    /// complete.
    /// </summary>
    public void RunBootChecks()
    {
      if (status == ConsentStatus.NO_RESPONSE)
      {
        GDPRDialogController.Request(GDPRDialogController.DialogType.CONSENT);
      }
      else
      {
        completeBootChecks();
      }
    }

    public bool ShowPrivacyPolicySettings()
    {
      GDPRDialogController.Request(GDPRDialogController.DialogType.PRIVACY_SETTINGS);
      return true;
    }

    public void OverrideRollbackTimeScaleValue(float i_rollbackValue) { }

    public ConsentStatus GetConsentStatus()
    {
      return status;
    }

    public bool IsEEAUser()
    {
      return true;
    }

    /// <summary>
    /// Records ACCEPT or DENY, dispatches "gdpr-consent-change" and, on the first answer,
    /// "gdpr-boot-complete".
    /// </summary>
    public void SetConsent(ConsentStatus i_status)
    {
      status = i_status;
      persistenceService.SetInt(GDPRClientServiceConsts.PERSISTENCY__DATA_POLICY_CONSENT_STATUS, (int)status, true);
      bool synced = ConsentServer.Post(status == ConsentStatus.ACCEPT ? GDPRClientServiceConsts.API.ENDPOINT__CONSENT_ACCEPT
        : GDPRClientServiceConsts.API.ENDPOINT__CONSENT_DENY, userService.GetUserID());
      persistenceService.SetBool(GDPRClientServiceConsts.PERSISTENCY__CONSENT_STATUS_SYNCED, synced, true);
      EventDispatcher.DispatchEvent(GDPRClientServiceConsts.GGEvent.GDPR_CONSENT_CHANGED, new Dictionary<string, object> {
        { GDPRClientServiceConsts.GGEvent.GDPR_CONSENT_CHANGED__PAYLOAD__CONCENT_STATUS, status } });
      completeBootChecks();
    }

    /// <summary>
    /// "Delete my data": asks the consent server to delete, runs the app's delete action, commits
    /// the emptied store and asks for consent again.
    /// </summary>
    public void DeleteMyData()
    {
      ConsentServer.Post(GDPRClientServiceConsts.API.ENDPOINT__PERSONAL_DATA_DELETE_REQUEST, userService.GetUserID());
      if (deleteDataFromDevice != null)
      {
        deleteDataFromDevice();
      }
      persistenceService.PersistData();
      status = ConsentStatus.NO_RESPONSE;
      GDPRDialogController.Request(GDPRDialogController.DialogType.CONSENT);
    }

    private void completeBootChecks()
    {
      if (bootChecksComplete)
      {
        return;
      }
      bootChecksComplete = true;
      EventDispatcher.DispatchEvent(GDPRClientServiceConsts.GGEvent.GDPR_BOOT_CHECKS_COMPLETE, new Dictionary<string, object> {
        { GDPRClientServiceConsts.GGEvent.GDPR_BOOT_CHECKS_COMPLETE__PAYLOAD__CONCENT_STATUS, status } });
    }
  }
}
