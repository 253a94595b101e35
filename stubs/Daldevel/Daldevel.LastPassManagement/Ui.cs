// Stand-in for the LastPass client library's user interaction (the library is not available).
namespace Daldevel.LastPassManagement
{
    /// <summary>
    /// What the client asks the user during a login with a second factor.
    /// </summary>
    public abstract class Ui
    {
        public enum OutOfBandMethod
        {
            LastPassAuth,
            Toopher,
            Duo
        }

        public enum SecondFactorMethod
        {
            GoogleAuth,
            YubiKey
        }

        public abstract void AskToApproveOutOfBand(OutOfBandMethod method);

        public abstract string ProvideSecondFactorPassword(SecondFactorMethod method);
    }
}
