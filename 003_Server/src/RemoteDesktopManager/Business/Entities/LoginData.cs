namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class LoginData
    {
        public LoginParameters LoginParameters { get; set; }
    }
}
