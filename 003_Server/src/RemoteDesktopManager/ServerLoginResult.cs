namespace Daldevel.RemoteDesktopManager
{
    public enum ServerLoginResult
    {
        None,
        Success,
        Failed,
        LoginFailed,
        // The services layer reads a successful login under these names too.
        Valid = Success,
        GracePeriod = 5,
        LoginSucces = Success,
        TwoFactorMissingButPreconfigured = 7,
        LoginFailed2FA,
        TwoFactorMissingButConfigurable,
        WaitingClientConsent,
        AccountDisabled,
        AccountExpired,
        AccountNotFound,
        AccountPending,
        Cancel,
        ExpiredPassword,
        InvalidValidationCode,
        LockedAccount,
        NotApproved,
        NotFound,
        PasswordChangeRequired,
        PasswordExpirationApproaching,
        ServerNotResponding,
        TowFactorAuthenticationRequired,
        TwoFactor,
        TwoFactorAuthenticationRequire,
        TwoFactorEmailConfigurationForbidden,
        TwoFactorMustChangePassword,
        TwoFactorServerActivatedClientForbidden,
        TwoFactorSmsConfigurationForbidden,
        Unknow,
        UserPasswordMismatch,
        ValidOffline
    }
}
