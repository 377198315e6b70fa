// Stand-in for the purchase receipt verification server (headless): accepts a receipt the billing stand-in issued for that product, refuses any other.
using System;
using System.Collections.Generic;

public static class ReceiptServerStandIn
{
    public const int ANSWER_FRAMES = 30;

    /// <summary>
    /// receipt: "appId", "productId", "receipt" (the order id). done gets whether it is valid.
    /// </summary>
    public static void Verify(Dictionary<string, string> receipt, Action<bool> done)
    {
        string productId, orderId;
        receipt.TryGetValue("productId", out productId);
        receipt.TryGetValue("receipt", out orderId);
        bool valid = BillingStandIn.IsIssued(productId, orderId);
        Console.WriteLine("[receipt-server] " + productId + " " + orderId + ": " + (valid ? "valid" : "invalid"));
        Util.FrameDelayedCall(ANSWER_FRAMES, () => done(valid));
    }
}
