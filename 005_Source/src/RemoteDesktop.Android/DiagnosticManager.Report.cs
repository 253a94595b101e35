using System;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The diagnostic report sent with an error report or to support.
    /// </summary>
    public static partial class DiagnosticManager
    {
        /// <summary>
        /// The entries, the policies, the vaults and the analysis of the current data source.
        /// </summary>
        public static string CreateDiagnosticReport()
        {
            var report = new StringBuilder();
            report.AppendLine(GetConnectionSummary());
            report.AppendLine(GetPolicySummary());

            if (DataSourceManager.DataSource != null)
            {
                report.AppendLine(GetRepositorySummary());

                try
                {
                    report.AppendLine(CreateDataSourceAnalysis());
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                }
            }

            return report.ToString();
        }
    }
}
