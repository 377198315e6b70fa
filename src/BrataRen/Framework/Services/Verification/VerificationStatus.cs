/*
 * Two outcomes; Ok is value 0, the default for an unset field.
 */
using BrataRen.Framework.Core;

namespace BrataRen.Framework.Services.Verification
{
  public enum VerificationStatus
  {
    Ok,
    Error,
  }
}
