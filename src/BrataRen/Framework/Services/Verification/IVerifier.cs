/*
 * Verify reports through VerificationHandler with a verified flag and a VerificationError;
 * receipts can also be built from a string dictionary.
 */
using BrataRen.Framework.Core;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Verification
{
  public delegate void VerificationHandler(bool i_isVerified, VerificationError i_error);

  public interface IVerifier
  {
    void Verify(IReceipt i_receipt, VerificationHandler i_callback, string i_payload = null);
    IReceipt createReceiptFromDictionary(Dictionary<string, string> i_dict);
    string GetApiUrl();
  }
}
