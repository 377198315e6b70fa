/*
 * Shows a store offer for either the remove-ads product or the starter pack and runs its purchase.
 * Game events set which item is shown, fetch products, refresh the offer timer or close the popup
 * on offer expiry; the item chosen is drawn each time the popup appears. A buy button logs
 * analytics, starts the purchase through the store manager with grant, failure and completion
 * callbacks, and presents TransactionPopup. The grant callback applies rewards, publishes the
 * success event that TransactionPopup shows, and closes both popups after two seconds. The
 * completion callback closes them and starts receipt verification.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Services.Store;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Entitas;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using BrataRen.Framework.Logger;

namespace BrataRen.MenuSystem {
public class StorePopup : Menu {
    #region Fields
    public Button close;

    public Image background;

    public Button buyRemoveAds;

    public TextMeshProUGUI removeAdsPrice;

    public GameObject removeAds;

    public Button buyStarterPack;

    public TextMeshProUGUI starterPrice;


    public TextMeshProUGUI timeRemaining;

    public GameObject starterPack;

    #endregion

    #region Variables

    /// <summary>
    /// Created in Awake and used only when a completed purchase is verified.
    /// </summary>
    private PurchaseVerifier verifier;
    /// <summary>
    /// Filled from the store manager after a successful fetch.
    /// </summary>
    private List<StoreItemData> storeItems;

    #endregion
    #region Lifecycle Events

    private void Awake() {
        verifier = new PurchaseVerifier();
    }

    private void Start() {
        buyRemoveAds.onClick.AddListener(OnClickBuyRemoveAdsButton);
        buyStarterPack.onClick.AddListener(OnClickBuyStarterPackButton);
        close.onClick.AddListener(OnClickCloseButton);
    }

    /// <summary>
    /// The manager calls this hook for every menu, inactive ones too, before MainMenu is shown, so
    /// these subscriptions hold while the popup is hidden.
    /// </summary>
    protected override void InitBeforeEnable() {
        base.InitBeforeEnable();
        SimpleBus.SubscribeGameEvent(GameEvent.FETCH_PRODUCTS, OnFetchProducts);
		SimpleBus.SubscribeGameEvent(GameEvent.SET_PRODUCT, OnSetProducts);
        SimpleBus.SubscribeGameEvent(GameEvent.SET_OFFER_TIME, OnSetOfferTime);
        SimpleBus.SubscribeGameEvent(GameEvent.OFFER_ACTION, OnSetOfferAction);
    }

    /// <summary>
    /// Undoes the button listeners and every bus subscription made in InitBeforeEnable, so the bus
    /// keeps no handler of a destroyed popup.
    /// </summary>
    private void OnDestroy() {
        buyRemoveAds.onClick.RemoveAllListeners();
        buyStarterPack.onClick.RemoveAllListeners();
        close.onClick.RemoveAllListeners();
        SimpleBus.UnSubscribeGameEvent(GameEvent.FETCH_PRODUCTS, OnFetchProducts);
        SimpleBus.UnSubscribeGameEvent(GameEvent.SET_PRODUCT, OnSetProducts);
        SimpleBus.UnSubscribeGameEvent(GameEvent.SET_OFFER_TIME, OnSetOfferTime);
        SimpleBus.UnSubscribeGameEvent(GameEvent.OFFER_ACTION, OnSetOfferAction);
    }
    #endregion
    #region Menu Control
    private void UpdateUI() {
        background.color = ThemeUtil.GetLoadedThemeData().overlay;
        // The remove-ads panel is the default; it stays shown when no item is set or the id is
        // neither known product.
        removeAds.SetActive(true);
        starterPack.SetActive(false);
        if (currentStoreItem != null) {
            switch (currentStoreItem.id) {
                case "painttower_removeads":
                    removeAdsPrice.text = currentStoreItem.priceText;
                    starterPack.SetActive(false);
                    removeAds.SetActive(true); 
                    break;
                case "painttower_starterpack":
                    starterPrice.text = currentStoreItem.priceText;
                    starterPack.SetActive(true);
                    removeAds.SetActive(false);
                    // The countdown text comes from the store manager, not from the item data.
                    timeRemaining.text = GameServices.StoreManager.GetStarterPackRemainingTimeString();
                    break;
                default:
                    break;
            }
        }
    }

    protected override void OnBeforeAppear() {
        base.OnBeforeAppear();
        UpdateUI();
    }

    protected override void OnAfterDisappear() {
        base.OnAfterDisappear();
    }
    #endregion
    #region Event Listener

    private void OnClickBuyRemoveAdsButton() {
        GameServices.Audio.PlayEffect("uitap");
        SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
        {
            {"type", "remove_ads" },
            {"screen", "store_popup" }
        });
        // The store manager gets three callbacks: a grant step that returns whether the product
        // was known, a failure handler, and a completion handler with the transaction id.
        // TransactionPopup is presented only after the purchase has been started.
        GameServices.StoreManager.PurchaseStoreItemWithID("painttower_removeads", OnItemCompletePurchase, OnItemPurchaseFailure, OnPurchaseComplete);
        menuManager.Present<TransactionPopup>(false);
    }

    private void OnClickBuyStarterPackButton() {
        GameServices.Audio.PlayEffect("uitap");
        // Analytics
        long diff = Util.GetTime() - GameServices.StoreManager.GetStarterPackTimeStamp();
        TimeSpan timespan = TimeSpan.FromSeconds(diff);
        TimeSpan offerTime = TimeSpan.FromDays(2);
        TimeSpan remaining = offerTime.Subtract(timespan);
            SimpleBus.PublishGameEvent(GameEvent.OFFER_ACTION, new Dictionary<string, object>
            {
                { "offer_name", "starterpack" },
                { "type", "buy_click" },
                { "cooldown", remaining.TotalSeconds}
            });
        GameServices.StoreManager.PurchaseStoreItemWithID("painttower_starterpack", OnItemCompletePurchase, OnItemPurchaseFailure, OnPurchaseComplete);
        menuManager.Present<TransactionPopup>(false);
    }

    private void OnPurchaseComplete(StoreItemData product, string transactionId) {
        // The transaction popup is closed only if it is the topmost popup.
        if (menuManager.GetPresentingPopup() is TransactionPopup) {
            menuManager.Close<TransactionPopup>();
        }
        menuManager.Close<StorePopup>();
        // Verify Item
        VerifyPurchase(product, transactionId);
    }

    private void OnItemPurchaseFailure(StoreError storeError) {
        SimpleBus.PublishGameEvent(GameEvent.TRANSACTION_FAILED, new Dictionary<string, object>
        {
            { "error", GameServices.StoreManager.GetStoreErrorString(storeError)}
        });
        // The two-second delay leaves the error text visible in TransactionPopup before it closes.
        Util.DelayedCall(2.0f, () =>
        {
            menuManager.Close<TransactionPopup>();
        });
        
        // Whether this is a starter pack failure is judged by the item shown in the popup, not by
        // the product that was bought.
        if (currentStoreItem != null && currentStoreItem.id.Equals("painttower_starterpack")) {
            // Analytics
            long diff = Util.GetTime() - GameServices.StoreManager.GetStarterPackTimeStamp();
            TimeSpan timespan = TimeSpan.FromSeconds(diff);
            TimeSpan offerTime = TimeSpan.FromDays(2);
            TimeSpan remaining = offerTime.Subtract(timespan);
            SimpleBus.PublishGameEvent(GameEvent.OFFER_ACTION, new Dictionary<string, object>
            {
                {"offer_name", "starterpack" },
                {"type", "fail" },
                {"cooldown", remaining.TotalSeconds}
            });
        }
    }

    /// <summary>
    /// Returns true after applying the rewards of one of the two known product ids; any other id
    /// returns false and changes nothing.
    /// </summary>
    private bool OnItemCompletePurchase(StoreItemData product) {
        if (product.id.Equals("painttower_removeads")) {
            SimpleBus.PublishGameEvent(GameEvent.TRANSACTION_SUCCESS, null);
            Util.DelayedCall(2.0f, () =>
            {
                // Checked in order: TransactionPopup closes first, which can leave StorePopup on
                // top so it closes too.
                if (menuManager.GetPresentingPopup() is TransactionPopup) {
                    menuManager.Close<TransactionPopup>();
                }
                if (menuManager.GetPresentingPopup() is StorePopup) {
                    menuManager.Close<StorePopup>();
                }
            });
            GameServices.AdManager.SetRemoveAds(true);
            SimpleBus.PublishGameEvent(GameEvent.UPDATE_STORE_UI, null);
            return true;
        } else if (product.id.Equals("painttower_starterpack")) {
            GameServices.AdManager.SetRemoveAds(true);
            // Grants ten FREEZE and ten HAMMER powerups, then saves the powerup data once after
            // the loop.
            for (int i = 0; i < 10; ++i) {
                GameServices.PowerupManager.AddPowerupData(PowerupType.FREEZE);
                GameServices.PowerupManager.AddPowerupData(PowerupType.HAMMER);
            }
            GameServices.PowerupManager.SavePowerupData();
            GameServices.ScoreManager.IncreaseScoreMultiplierToDB(1);
            GameServices.ScoreManager.SetScoreMultiplierAction();
            // Clears the offered flag once the pack is bought.
            GameServices.StoreManager.SetStarterPackOffered(false);
            SimpleBus.PublishGameEvent(GameEvent.TRANSACTION_SUCCESS, null);
            Util.DelayedCall(2.0f, () =>
            {
                if (menuManager.GetPresentingPopup() is TransactionPopup) {
                    menuManager.Close<TransactionPopup>();
                }
                if (menuManager.GetPresentingPopup() is StorePopup) {
                    menuManager.Close<StorePopup>();
                }
            });

            // Analytics
            long diff = Util.GetTime() - GameServices.StoreManager.GetStarterPackTimeStamp();
            TimeSpan timespan = TimeSpan.FromSeconds(diff);
            TimeSpan offerTime = TimeSpan.FromDays(2);
            TimeSpan remaining = offerTime.Subtract(timespan);

            SimpleBus.PublishGameEvent(GameEvent.OFFER_ACTION, new Dictionary<string, object>
            {
                { "offer_name", "starterpack" },
                { "type", "success" },
                { "cooldown", remaining.TotalSeconds }
            });
            SimpleBus.PublishGameEvent(GameEvent.UPDATE_STORE_UI, null);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// On failure the error is published for TransactionPopup to show, and both popups close two
    /// seconds later; in either case UPDATE_STORE_UI is published.
    /// </summary>
    private void OnItemFetched(bool success) {
        if (!success) {
            SimpleBus.PublishGameEvent(GameEvent.TRANSACTION_FAILED, new Dictionary<string, object>
            {
                {"error", "Item couldn't fetch"}
            });

            Util.DelayedCall(2.0f, () =>
            {
                if (menuManager.GetPresentingPopup() is TransactionPopup) {
                    menuManager.Close<TransactionPopup>();
                }
                if (menuManager.GetPresentingPopup() is StorePopup) {
                    menuManager.Close<StorePopup>();
                }
            });
        } else {
            storeItems = GameServices.StoreManager.GetStoreItems();
        }
        SimpleBus.PublishGameEvent(GameEvent.UPDATE_STORE_UI, null);
    }

    private void ProcessRestoredItem(string restoredId) {
        Debug.Log("Resting items with id: " + restoredId);
        // Both products restore ad removal; the starter pack also stops future offers and clears
        // the offered flag.
        if (restoredId.Equals("painttower_removeads")) {
            Debug.Log("Processing restored item with id: painttower_removeads");
            GameServices.AdManager.SetRemoveAds(true);
        } else if (restoredId.Equals("painttower_starterpack")) {
            Debug.Log("Processing restored item with id: painttower_starterpack");
            GameServices.AdManager.SetRemoveAds(true);
            GameServices.StoreManager.SetCanOfferStarterPack(false);
            GameServices.StoreManager.SetStarterPackOffered(false);

        }
        SimpleBus.PublishGameEvent(GameEvent.UPDATE_STORE_UI, null);
    }

    private void VerifyPurchase(StoreItemData storeItem, string transactionId) {
        GGLogger.GetLogWriter().Info("VerifyPurchase");
        // The callback may run later; an unverified purchase flags the player through
        // MarkAsRevenueCheater.
        verifier.VerifyPurchase(storeItem, transactionId, (isVerified) => {
            if (isVerified) {
                GGLogger.GetLogWriter().Info("Purchase verified");
            } else {
                GGLogger.GetLogWriter().Info("Purchase is not verified");
                GameServices.StoreManager.MarkAsRevenueCheater();
            }
        });
    }

    private void OnClickCloseButton() {
        GameServices.Audio.PlayEffect("uitap");
        SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
        {
            {"type", "close" },
            {"screen", "store_popup" }
        });
        menuManager.Close<StorePopup>();
    }
    #endregion

    #region  Game Event Listener

    /// <summary>
    /// Set by SET_PRODUCT events; read when the popup appears and when a purchase fails.
    /// </summary>
    private StoreItemData currentStoreItem;

    public void OnFetchProducts(Dictionary<string, object> data) {
        // Restored purchases go to ProcessRestoredItem, fetch results to OnItemFetched.
        GameServices.StoreManager.FetchStoreItem(OnItemFetched, ProcessRestoredItem);
    }

    /// <summary>
    /// Fetches current store item
    /// </summary>
    public void OnSetProducts(Dictionary<string, object> data) {
        // The payload must contain "id". The new item shows only the next time the popup appears,
        // because UpdateUI runs in OnBeforeAppear.
        string id = data["id"].ToString();
        currentStoreItem = GameServices.StoreManager.GetStoreItemWithID(id);
    }

    /// <summary>
    /// Starter pack offer update time.
    /// </summary>
    public void OnSetOfferTime(Dictionary<string, object> data) {
        string time = data["timeRemaining"].ToString();
        // The text is taken from the store manager, not from the event payload.
        timeRemaining.text = GameServices.StoreManager.GetStarterPackRemainingTimeString();
    }

    public void OnSetOfferAction(Dictionary<string, object> data) {
        string type = data["type"].ToString();
        // Only the "expire" type closes the popup; other offer actions, such as the ones this
        // class publishes, are ignored.
        if (type.Equals("expire")) {
            menuManager.Close<StorePopup>();
        }
    }
    #endregion
}
}
