using BrataRen.Framework.Core;

namespace BrataRen.Framework.Services.Verification
{
  public enum VerificationErrorType
  {
    /// <summary>
    /// None is 0, so a default error type means no error.
    /// </summary>
    None,                 // Verification worked, obviously no error happened here
    Unknown,              // Error happened but no idea what happened, fault tolerance mechanism
    Http,                 // HTTP error (possibly Timeout) happened while communicating with Verification Service API
    Timeout,              // Attempt to connect to Verification Service API was timeouted
    Server,               // Server bad format
    Service,              // Operator side error Verification unsuccessful
    /// <summary>
    /// Receipt contents that do not match the app or product are reported separately from transport
    /// failures.
    /// </summary>
    WrongBundleId,
    WrongProductId,
    InvalidReceipt                      
  }
}
