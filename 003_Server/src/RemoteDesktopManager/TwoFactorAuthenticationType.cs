namespace Daldevel.RemoteDesktopManager
{
    public enum TwoFactorAuthenticationType
    {
        None,
        Email,
        GoogleAuthenticator,
        Yubikey,
        AzureMFA,
        Radius,
        SMS,
        SecurityQuestion,
        Sms = SMS,
        AuthAnvil = SecurityQuestion + 1,
        Daldevel,
        Duo,
        DuoMobilePush,
        IdentityServer,
        OneLogin,
        RDMSMobileApp,
        SafeNet,
        WinAuthenticator
    }
}
