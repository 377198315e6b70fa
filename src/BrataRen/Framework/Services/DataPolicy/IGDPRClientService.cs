using BrataRen.Framework.Core.Service;

namespace BrataRen.Framework.Services.DataPolicy
{
  /// <summary>
  /// Interface for GDPR Client
  /// </summary>
  public interface IGDPRClientService : IService
  {
    // Public access to allow privacy settings Engage
    bool ShowPrivacyPolicySettings();

    // Overrides timescale value just in case there is something breaking the timescale
    void OverrideRollbackTimeScaleValue(float i_rollbackValue);

    /// <summary>
    /// Returns NO_RESPONSE until the player has answered.
    /// </summary>
    ConsentStatus GetConsentStatus();

    // DEVELOPMENT METHOD
    bool IsEEAUser();
  }
}
