namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public static class DataSourceResources
    {
        // {0}: table prefix, {1}: quoted vault IDs separated by commas
        public static string GetDistinctConnectionTypesFromVaultsSQL
        {
            get { return "select distinct ConnectionType from {0}Connections where RepositoryID in ({1})"; }
        }
    }
}
