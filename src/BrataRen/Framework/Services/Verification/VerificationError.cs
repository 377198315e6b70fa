namespace BrataRen.Framework.Services.Verification
{
    public class VerificationError
    {
        public VerificationErrorType type;
        public string message;
    }
}
