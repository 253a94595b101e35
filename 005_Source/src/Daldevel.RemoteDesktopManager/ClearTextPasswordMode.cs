namespace Daldevel.RemoteDesktopManager
{
    public enum ClearTextPasswordMode
    {
        Empty,
        Decrypt,
        GetPasswordCallback
    }
}
