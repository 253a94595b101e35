namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Filters applied to the connections of a data source (the departments given on the command line).
    /// </summary>
    public class DataSourceFilters
    {
        public string[] DepartmentCommandLine { get; set; }

        public string[] ConnectionFilter
        {
            get { return DepartmentCommandLine ?? new string[0]; }
        }

        public bool HasFilters
        {
            get { return DepartmentCommandLine != null && DepartmentCommandLine.Length > 0; }
        }
    }
}
