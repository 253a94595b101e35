/*
 * Produces the diagnostic report text by forwarding to DiagnosticManager; the service holds no
 * state.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DiagnosticService : IDiagnosticService
    {
        public string ServiceName => "DiagnosticService";

        public string CreateDiagnosticReport()
        {
            return DiagnosticManager.CreateDiagnosticReport();
        }
    }
}
