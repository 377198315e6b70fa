/*
 * Read-only receipt fields; each property name equals the string value of a VerifierConsts
 * RECEIPT_KEY_ constant.
 */
using BrataRen.Framework.Services.Verification;

namespace BrataRen.Framework.Services.Verification
{
  public interface IReceipt
  {
    string appId { get; }
    string userId { get; }
    string bundleId { get; }
    string appVersion { get; }
    string productId { get; }
    string receipt { get; }
    string signature { get; }
  }
}
