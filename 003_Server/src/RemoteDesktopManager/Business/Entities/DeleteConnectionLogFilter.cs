namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class DeleteConnectionLogFilter
    {
        public bool AllRepositories { get; set; }

        public bool IncludeAdministrationLogs { get; set; }
    }
}
