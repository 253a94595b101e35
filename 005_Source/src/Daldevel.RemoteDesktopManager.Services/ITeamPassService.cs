namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ITeamPassService
    {
    }
}
