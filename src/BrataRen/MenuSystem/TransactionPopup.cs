/*
 * Shows the progress and then the result of a store transaction. Each appearance resets it to "In
 * progress" with a looping fill bar that Update steps on a timer. Success and failure bus events
 * stop the loop and show either a full bar or the error text with a failure image. Both results
 * reveal a close button that asks the manager to close this popup.
 */
using System.Collections.Generic;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Bus;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BrataRen.MenuSystem {
public class TransactionPopup : Menu {
    #region Fields
    public Button close;

    public Button background;

    public Image fillImage;

    public Image failedImage;

    public TextMeshProUGUI infoText;
    #endregion

    #region Variables
    /// <summary>
    /// Seconds gathered since the last fill step.
    /// </summary>
    private float updateTime;
    /// <summary>
    /// Set by either result event to stop the fill loop; cleared on each appearance.
    /// </summary>
    private bool isFinalised;
    #endregion

    #region Lifecycle Events
    /// <summary>
    /// Start runs the first time the object is active, so the subscriptions begin on first
    /// appearance and stay while the popup is hidden.
    /// </summary>
    private void Start() {
        close.onClick.AddListener(OnClickCloseButton);
        // The full-screen background is a button that is made non-interactive, so taps on the
        // overlay do nothing.
        background.interactable = false;
        SimpleBus.SubscribeGameEvent(GameEvent.TRANSACTION_SUCCESS, OnTransactionSuccess);
        SimpleBus.SubscribeGameEvent(GameEvent.TRANSACTION_FAILED, OnTransactionFailed);
        UpdateUI();
    }

    private void Update() {
        if (!isFinalised) {
            updateTime += Time.deltaTime;
            // Every 0.5 s the fill grows by 0.2: 0 → 0.2 → 0.4 → 0.6 → 0.8 → 1.0, and once above
            // 0.9 it drops back to 0.2.
            if (updateTime > 0.5f) {
                float fillAmount = fillImage.fillAmount;
                if (fillAmount > 0.9f) {
                    fillImage.fillAmount = 0.2f;                    
                } else {
                    fillImage.fillAmount += 0.2f;
                }
                updateTime = 0;
            }
        }
    }

    private void OnDestroy() {
        close.onClick.RemoveAllListeners();
        background.onClick.RemoveAllListeners();
        SimpleBus.UnSubscribeGameEvent(GameEvent.TRANSACTION_SUCCESS, OnTransactionSuccess);
        SimpleBus.UnSubscribeGameEvent(GameEvent.TRANSACTION_FAILED, OnTransactionFailed);
    }
    #endregion

    #region Menu Control
    private void UpdateUI() {
        fillImage.fillAmount = 0.0f;
        background.image.color = ThemeUtil.GetLoadedThemeData().overlay;
    }

    protected override void OnBeforeAppear() {
        base.OnBeforeAppear();
        updateTime = 0.0f;
        isFinalised = false;
        // Menu calls this hook before activating the object, so the state is reset before Update
        // can run.
        infoText.text = "In progress";
        fillImage.gameObject.SetActive(true);
        failedImage.gameObject.SetActive(false);
        close.gameObject.SetActive(false);
        UpdateUI();
    }
    #endregion

    #region GameEvent

    public void OnTransactionSuccess(Dictionary<string, object> data) {
        isFinalised = true;
        infoText.text = "Success";
        fillImage.fillAmount = 1.0f;
        fillImage.gameObject.SetActive(true);
        failedImage.gameObject.SetActive(false);
        close.gameObject.SetActive(true);
    }

    public void OnTransactionFailed(Dictionary<string, object> data) {
        // The payload must contain "error"; StorePopup supplies it from the store error or a fetch
        // failure.
        string error = data["error"].ToString();
        isFinalised = true;
        infoText.text = error;
        fillImage.gameObject.SetActive(false);
        failedImage.gameObject.SetActive(true);
        close.gameObject.SetActive(true);
    }
    #endregion

    #region Event Listener
    private void OnClickCloseButton() {
        GameServices.Audio.PlayEffect("uitap");
        SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
        {
            {"type", "close" },
            {"screen", "loading_menu" }
        });
        menuManager.Close<TransactionPopup>();
    }
    #endregion
}
}
