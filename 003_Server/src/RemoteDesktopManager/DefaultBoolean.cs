namespace Daldevel.RemoteDesktopManager
{
    public enum DefaultBoolean
    {
        True = 0,
        False = 1,
        Default = 2,
        Undefined = Default
    }
}
