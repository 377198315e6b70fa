using System;
using System.Collections.Generic;
using BrataRen.Framework.Services.Verification;

namespace BrataRen.Framework.Services.Store
{
    /// <summary>
    /// Checks a purchase's transaction with the receipt server; done gets whether it is genuine.
    /// </summary>
    public class PurchaseVerifier
    {
        public void VerifyPurchase(StoreItemData item, string transactionId, Action<bool> done)
        {
            ReceiptServerStandIn.Verify(new Dictionary<string, string> {
                { VerifierConsts.RECEIPT_KEY_APPID, Constants.AppConfig.APPLICATION_ID },
                { VerifierConsts.RECEIPT_KEY_PRODUCTID, item.id },
                { VerifierConsts.RECEIPT_KEY_RECEIPT, transactionId },
            }, done);
        }
    }
}
