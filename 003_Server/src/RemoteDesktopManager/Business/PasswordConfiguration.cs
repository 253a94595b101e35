namespace Daldevel.RemoteDesktopManager.Business
{
    public class PasswordConfiguration
    {
    }
}
