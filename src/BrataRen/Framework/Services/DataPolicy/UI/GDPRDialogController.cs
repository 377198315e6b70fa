using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.Framework.Services.DataPolicy.UI
{
  /// <summary>
  /// Scene dialog of the consent flow: the consent view (accept, deny) and the privacy settings
  /// view (consent on/off, terms, privacy policy, delete my data, close). A view requested before
  /// the dialog starts is shown when it starts.
  /// </summary>
  public class GDPRDialogController : MonoBehaviour
  {
    public enum DialogType
    {
      CONSENT,
      PRIVACY_SETTINGS
    }

    public GameObject consentView;
    public Button acceptButton;
    public Button denyButton;

    public GameObject privacyView;
    public TextMeshProUGUI consentStatusText;
    public Button consentOnButton;
    public Button consentOffButton;
    public Button termsButton;
    public Button privacyPolicyButton;
    public Button deleteDataButton;
    public Button closeButton;

    private static GDPRDialogController instance;
    private static DialogType? shown;

    /// <summary>
    /// Shows the view of that type in place of any other.
    /// </summary>
    public static void Request(DialogType i_type)
    {
      shown = i_type;
      refresh();
    }

    public static void Hide()
    {
      shown = null;
      refresh();
    }

    void Start()
    {
      instance = this;
      place(consentView, acceptButton, denyButton);
      place(privacyView, consentStatusText, consentOnButton, consentOffButton, termsButton, privacyPolicyButton, deleteDataButton, closeButton);
      acceptButton.onClick.AddListener(() => { service().SetConsent(ConsentStatus.ACCEPT); Hide(); });
      denyButton.onClick.AddListener(() => { service().SetConsent(ConsentStatus.DENY); Hide(); });
      consentOnButton.onClick.AddListener(() => { service().SetConsent(ConsentStatus.ACCEPT); refresh(); });
      consentOffButton.onClick.AddListener(() => { service().SetConsent(ConsentStatus.DENY); refresh(); });
      termsButton.onClick.AddListener(() => Application.OpenURL(GDPRClientServiceConsts.Urls.TERMS_OF_SERVICE));
      privacyPolicyButton.onClick.AddListener(() => Application.OpenURL(GDPRClientServiceConsts.Urls.PRIVACY_POLICY));
      deleteDataButton.onClick.AddListener(() => service().DeleteMyData());
      closeButton.onClick.AddListener(Hide);
      refresh();
    }

    private static GDPRClientService service()
    {
      return (GDPRClientService)ServiceLocator.Instance.GetService<IGDPRClientService>();
    }

    private static void refresh()
    {
      if (instance == null)
      {
        return;
      }
      instance.consentView.SetActive(shown == DialogType.CONSENT);
      instance.privacyView.SetActive(shown == DialogType.PRIVACY_SETTINGS);
      instance.consentStatusText.text = "Personalised ads: " + (service().GetConsentStatus() == ConsentStatus.ACCEPT ? "ON" : "OFF");
    }

    /// <summary>
    /// Puts the view's parts under the view, so that hiding the view hides them.
    /// </summary>
    private static void place(GameObject i_view, params Component[] i_parts)
    {
      foreach (Component part in i_parts)
      {
        part.transform.SetParent(i_view.transform, false);
      }
    }
  }
}
