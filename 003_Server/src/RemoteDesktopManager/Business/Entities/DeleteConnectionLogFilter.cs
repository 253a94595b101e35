namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class DeleteConnectionLogFilter
    {
        public System.DateTime Date { get; set; }

        public bool AllRepositories { get; set; }

        public bool IncludeAdministrationLogs { get; set; }
    }
}
