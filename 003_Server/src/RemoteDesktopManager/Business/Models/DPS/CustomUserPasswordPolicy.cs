namespace Daldevel.RemoteDesktopManager.Business.Models.DPS
{
    public class CustomUserPasswordPolicy
    {
    }
}
