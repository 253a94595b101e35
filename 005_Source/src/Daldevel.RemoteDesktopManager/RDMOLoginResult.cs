namespace Daldevel.RemoteDesktopManager
{
    public enum RDMOLoginResult
    {
        Error = 0,
        Success = 1,
        Ok = Success,
        Authenticated = Success,
        RDMOLoginSucceed = Success,
        SuccessRevealRequiresSTP = 2,
        Cancel = 3,
        AlmostOutdated = 4,
        InGracePeriod = AlmostOutdated,
        Disabled = 5,
        NoLicense = Disabled,
        DSAlmostOutdated = 6,
        AccessDenied = DSAlmostOutdated,
        DSInvalidOrExpired = 7,
        WrongSubscription = DSInvalidOrExpired,
        TooMuchUser = 8,
        ExceedsAllowedUser = TooMuchUser,
        UserDisabled = 9,
        UserIsDisabled = UserDisabled,
        UserLocked = 10,
        UserIsLockedOut = UserLocked,
        UserNotFound = 11,
        UserNameDoesNotExists = UserNotFound,
        UserNotApproved = 12,
        UserIsNotApproved = UserNotApproved,
        DSNotFound = 13,
        InvalidDataSource = DSNotFound
    }
}
