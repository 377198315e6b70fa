/*
 * Declares an empty error type that holds no data or behavior.
 */
namespace BrataRen.Framework.Services.Verification
{
    public class VerificationError { }
}
