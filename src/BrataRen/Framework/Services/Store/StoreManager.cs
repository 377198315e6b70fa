using System;
using System.Collections.Generic;
using BrataRen.PaintTower.Bus;

namespace BrataRen.Framework.Services.Store
{
    /// <summary>
    /// Products, purchases and the timed starter pack offer; a platform adapter supplies the store
    /// calls.
    /// </summary>
    public abstract class StoreManager : IService
    {
        private static readonly TimeSpan STARTER_PACK_OFFER_TIME = TimeSpan.FromDays(2);

        protected List<StoreItemData> storeItems = new List<StoreItemData>();

        public bool didFetchProducts { get; protected set; }

        public virtual void Awake() { }
        public virtual void Start() { }
        public virtual void Destroy() { }

        /// <summary>
        /// fetched gets whether the products came; restored then gets the id of each owned product.
        /// </summary>
        public abstract void FetchStoreItem(Action<bool> fetched, Action<string> restored);

        /// <summary>
        /// Asks the platform to buy; paid gets the transaction id, failed the error.
        /// </summary>
        protected abstract void Purchase(StoreItemData item, Action<string> paid, Action<StoreError> failed);

        /// <summary>
        /// complete grants the product and returns whether it did; purchased then gets the product
        /// and its transaction id.
        /// </summary>
        public void PurchaseStoreItemWithID(string id, Func<StoreItemData, bool> complete, Action<StoreError> failed,
            Action<StoreItemData, string> purchased)
        {
            var item = GetStoreItemWithID(id);
            if (!didFetchProducts) failed(StoreError.PRODUCTS_NOT_FETCHED);
            else if (item == null) failed(StoreError.PRODUCT_NOT_AVAILABLE);
            else if (item.isPurchased) failed(StoreError.ALREADY_OWNED);
            else Purchase(item, transactionId => {
                item.isPurchased = true;
                if (complete(item)) purchased(item, transactionId);
            }, failed);
        }

        public List<StoreItemData> GetStoreItems()
        {
            return storeItems;
        }

        public StoreItemData GetStoreItemWithID(string id)
        {
            return storeItems.Find(item => item.id == id);
        }

        public string GetStoreErrorString(StoreError error)
        {
            switch (error) {
                case StoreError.PRODUCTS_NOT_FETCHED: return "Store is not available";
                case StoreError.PRODUCT_NOT_AVAILABLE: return "Item is not available";
                case StoreError.PURCHASE_CANCELLED: return "Purchase cancelled";
                case StoreError.ALREADY_OWNED: return "Item already owned";
                default: return "Purchase failed";
            }
        }

        public void MarkAsRevenueCheater()
        {
            GameServices.DB.SetBool(Constants.DBKeys.REVENUE_CHEATER, true, true);
        }

        #region Starter Pack

        public bool IsStarterPackOffered()
        {
            return GameServices.DB.GetBool(Constants.DBKeys.SP_OFFERED, false);
        }

        public void SetStarterPackOffered(bool offered)
        {
            GameServices.DB.SetBool(Constants.DBKeys.SP_OFFERED, offered, true);
        }

        public bool CanOfferStarterPack()
        {
            return GameServices.DB.GetBool(Constants.DBKeys.CAN_OFFER_SP, true);
        }

        public void SetCanOfferStarterPack(bool canOffer)
        {
            GameServices.DB.SetBool(Constants.DBKeys.CAN_OFFER_SP, canOffer, true);
        }

        /// <summary>
        /// Starts the one-time offer window now.
        /// </summary>
        public void OfferStarterPack()
        {
            GameServices.DB.SetLong(Constants.DBKeys.SP_TIMESTAMP, Util.GetTime(), true);
            SetCanOfferStarterPack(false);
            SetStarterPackOffered(true);
        }

        /// <summary>
        /// Epoch seconds when the offer started.
        /// </summary>
        public long GetStarterPackTimeStamp()
        {
            return GameServices.DB.GetLong(Constants.DBKeys.SP_TIMESTAMP, 0);
        }

        /// <summary>
        /// Publishes the time left, or ends the offer once its window has passed.
        /// </summary>
        public void UpdateStarterPackRemainingTime()
        {
            if (!IsStarterPackOffered()) return;
            if (GetStarterPackRemainingTimeSpan() > TimeSpan.Zero) {
                SimpleBus.PublishGameEvent(GameEvent.SET_OFFER_TIME, new Dictionary<string, object> {
                    { "timeRemaining", GetStarterPackRemainingTimeString() }
                });
                return;
            }
            SetStarterPackOffered(false);
            SimpleBus.PublishGameEvent(GameEvent.OFFER_ACTION, new Dictionary<string, object> {
                { "offer_name", "starterpack" },
                { "type", "expire" },
                { "cooldown", 0.0 }
            });
        }

        public TimeSpan GetStarterPackRemainingTimeSpan()
        {
            var remaining = STARTER_PACK_OFFER_TIME - TimeSpan.FromSeconds(Util.GetTime() - GetStarterPackTimeStamp());
            return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
        }

        /// <summary>
        /// Hours:minutes:seconds left, e.g. "47:59:59".
        /// </summary>
        public string GetStarterPackRemainingTimeString()
        {
            var remaining = GetStarterPackRemainingTimeSpan();
            return string.Format("{0:00}:{1:00}:{2:00}", (int)remaining.TotalHours, remaining.Minutes, remaining.Seconds);
        }

        #endregion
    }
}
