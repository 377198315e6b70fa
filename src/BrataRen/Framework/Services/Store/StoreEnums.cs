using BrataRen.Framework.Services.Store;

namespace BrataRen.Framework.Services.Store
{
    // Store item types
    public enum StoreItemType
    {
        /// <summary>
        /// New members should be appended at the end so that existing members keep their numeric
        /// values.
        /// </summary>
        ItemChest,              // Storeitemdata.id holds chest id
        CoinPack,               // Number of coins in storeitemdata.amount
        GemPack,                // Number of gems in storeitemdata.amount
        TokenPack,          // Number of tokens in storeitemdata.amount
        BoosterPack,
        RemoveAds,      // boolean remove ads for the game in storeitemdata.amount 1,0
        StarterPack,
    }

    /// Internal store currency unit
    public enum PriceCurrency
    {
        /// Use it in case there is something wrong
        Unknown,
        /// In game currency, always convert 0.99$ = 60 gem
        Gem,
        /// <summary>
        /// Using the 0.99 = 60 rule, a 1.98 price converts to 120 gems.
        /// </summary>
        RealMoney
    }

    /// Common StoreError for all SDK implementation (Google, Apple).
    public enum StoreError
    {
        /// <summary>
        /// A single error set is shared across store SDKs, so platform errors must map onto these
        /// values.
        /// </summary>
        PRODUCTS_NOT_FETCHED,
        PRODUCT_NOT_AVAILABLE,
        PURCHASE_CANCELLED,
        ALREADY_OWNED,
        STORE_ERROR,
    }
}
