namespace Daldevel.RemoteDesktopManager
{
    public enum SaveConnectionLogResult
    {
        None,
        Added,
        Edited,
        PasswordChanged,
        EditedAndPasswordChanged,
        Success,
        SuccessDirectorySecurity,
        FailureGeneric
    }
}
