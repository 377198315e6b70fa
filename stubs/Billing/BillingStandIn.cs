// Stand-in for the platform billing service (headless): lists the game's products with prices, answers every purchase unpaid unless a test's own call sets PayNextPurchase, and keeps the account's paid purchases in memory.
using System;
using System.Collections.Generic;

public static class BillingStandIn
{
    public enum Result { OK, USER_CANCELED, ITEM_UNAVAILABLE, ITEM_ALREADY_OWNED }

    public class Purchase
    {
        public string productId;
        public string orderId;
    }

    public const int ANSWER_FRAMES = 30;

    /// <summary>Set by a test's own call: the next purchase is paid.</summary>
    public static bool PayNextPurchase;
    /// <summary>Set by a test's own call: the next purchase reports paid with an order id this service never issued.</summary>
    public static bool ForgeNextReceipt;

    private static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
        { Constants.Store.REMOVE_ADS_ID, "$2.99" },
        { Constants.Store.STARTER_PACK_ID, "$4.99" },
    };

    /// <summary>The account's paid purchases, kept by the store, not by the app.</summary>
    public static readonly List<Purchase> Paid = new List<Purchase>();

    public static void QueryProducts(string[] productIds, Action<Dictionary<string, string>> done)
    {
        Console.WriteLine("[billing] products asked: " + string.Join(", ", productIds));
        var found = new Dictionary<string, string>();
        foreach (var id in productIds) if (prices.ContainsKey(id)) found[id] = prices[id];
        Util.FrameDelayedCall(ANSWER_FRAMES, () => done(found));
    }

    public static void QueryPurchases(Action<List<Purchase>> done)
    {
        var paid = new List<Purchase>(Paid);
        Console.WriteLine("[billing] purchases asked: " + paid.Count + " owned");
        Util.FrameDelayedCall(ANSWER_FRAMES, () => done(paid));
    }

    public static void Buy(string productId, Action<Result, Purchase> done)
    {
        bool pay = PayNextPurchase, forge = ForgeNextReceipt;
        PayNextPurchase = ForgeNextReceipt = false;
        Purchase purchase = null;
        Result result = Result.USER_CANCELED;
        if (!prices.ContainsKey(productId)) result = Result.ITEM_UNAVAILABLE;
        else if (Paid.Exists(p => p.productId == productId)) result = Result.ITEM_ALREADY_OWNED;
        else if (pay || forge) {
            result = Result.OK;
            purchase = new Purchase { productId = productId, orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16) };
            if (pay) Paid.Add(purchase);
        }
        Console.WriteLine("[billing] purchase " + productId + ": " + (result == Result.OK ? (pay ? "paid " : "forged ") + purchase.orderId
            : result == Result.USER_CANCELED ? "unpaid (user cancelled)" : result.ToString()));
        Util.FrameDelayedCall(ANSWER_FRAMES, () => done(result, purchase));
    }

    /// <summary>
    /// The store's record of an order, as a receipt server asks for it.
    /// </summary>
    public static bool IsIssued(string productId, string orderId)
    {
        return Paid.Exists(p => p.productId == productId && p.orderId == orderId);
    }
}
