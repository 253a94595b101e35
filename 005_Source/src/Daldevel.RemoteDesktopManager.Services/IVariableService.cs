namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IVariableService
    {
        string ExpandVariables(string value);
    }
}
