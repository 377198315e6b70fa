/*
 * Fills storeItems from the billing service's product query, then marks owned products from a
 * second purchase query, reporting each through restored. Purchases map billing results onto
 * StoreError values.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Store
{
    /// <summary>
    /// StoreManager over the platform billing service.
    /// </summary>
    public class AndroidStoreAdapter : StoreManager
    {
        private static readonly string[] PRODUCT_IDS = { Constants.Store.REMOVE_ADS_ID, Constants.Store.STARTER_PACK_ID };

        public override void FetchStoreItem(Action<bool> fetched, Action<string> restored)
        {
            BillingStandIn.QueryProducts(PRODUCT_IDS, prices => {
                // An empty price list reports failure and leaves storeItems and didFetchProducts
                // as they were.
                if (prices.Count == 0) {
                    fetched(false);
                    return;
                }
                var items = new List<StoreItemData>();
                foreach (var price in prices) {
                    // Carries over isPurchased from the previous list, so a refetch does not
                    // forget an owned product.
                    var old = GetStoreItemWithID(price.Key);
                    items.Add(new StoreItemData { id = price.Key, priceText = price.Value, isPurchased = old != null && old.isPurchased });
                }
                storeItems = items;
                didFetchProducts = true;
                fetched(true);
                // Purchases are queried only after fetched(true), so restored calls follow it;
                // purchases for products not in the list are skipped.
                BillingStandIn.QueryPurchases(purchases => {
                    foreach (var purchase in purchases) {
                        var item = GetStoreItemWithID(purchase.productId);
                        if (item == null) continue;
                        item.isPurchased = true;
                        restored(purchase.productId);
                    }
                });
            });
        }

        protected override void Purchase(StoreItemData item, Action<string> paid, Action<StoreError> failed)
        {
            BillingStandIn.Buy(item.id, (result, purchase) => {
                switch (result) {
                    case BillingStandIn.Result.OK: paid(purchase.orderId); break;
                    case BillingStandIn.Result.USER_CANCELED: failed(StoreError.PURCHASE_CANCELLED); break;
                    case BillingStandIn.Result.ITEM_ALREADY_OWNED: failed(StoreError.ALREADY_OWNED); break;
                    case BillingStandIn.Result.ITEM_UNAVAILABLE: failed(StoreError.PRODUCT_NOT_AVAILABLE); break;
                    // Any result not matched above becomes STORE_ERROR.
                    default: failed(StoreError.STORE_ERROR); break;
                }
            });
        }
    }
}
