namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public static class DataSourceServiceResources
    {
        // {0}: entry name, {1}: duplicate entry suffix
        public static string DuplicateConnectionFormat
        {
            get { return "{0}{1}"; }
        }
    }
}
