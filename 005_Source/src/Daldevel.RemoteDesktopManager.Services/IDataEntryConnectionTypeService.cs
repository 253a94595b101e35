namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IDataEntryConnectionTypeService
    {
    }
}
