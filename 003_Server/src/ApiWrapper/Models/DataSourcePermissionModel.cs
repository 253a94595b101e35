namespace Daldevel.Server.ApiWrapper.Models
{
    public class DataSourcePermissionModel
    {
    }
}
