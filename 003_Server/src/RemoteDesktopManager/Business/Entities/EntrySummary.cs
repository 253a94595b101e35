namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class EntrySummary
    {
        public EntrySummary[] Children { get; set; }

        public EntrySummary Parent { get; set; }
    }
}
