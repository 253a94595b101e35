namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IDiagnosticService
    {
        string CreateDiagnosticReport();
    }
}
