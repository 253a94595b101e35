namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The result of a request to the online service, as the online managers report it.
    /// </summary>
    public static class SaveResultExtensions
    {
        public static RDMOSaveResult ToRDMO(this SaveResult result)
        {
            switch (result)
            {
                case SaveResult.Success:
                case SaveResult.Ok:
                case SaveResult.OK:
                case SaveResult.Data_Saved:
                    return RDMOSaveResult.Success;
                case SaveResult.NotFound:
                case SaveResult.DataNotFound:
                    return RDMOSaveResult.NotFound;
                case SaveResult.Forbidden:
                case SaveResult.ForbiddenAccess:
                case SaveResult.AccessDenied:
                case SaveResult.NoRight:
                    return RDMOSaveResult.Forbidden;
                case SaveResult.Invalid:
                case SaveResult.InvalidInputData:
                case SaveResult.InvalidEntity:
                    return RDMOSaveResult.InvalidEntity;
                case SaveResult.AlreadyExist:
                    return RDMOSaveResult.AlreadyExist;
                case SaveResult.LicenseExpired:
                    return RDMOSaveResult.LicenseExpired;
                case SaveResult.MaxSessionReached:
                    return RDMOSaveResult.MaxSessionReached;
                default:
                    return RDMOSaveResult.Error;
            }
        }

        public static RDMODeleteResult ToRDMODeleteResult(this SaveResult result)
        {
            switch (result.ToRDMO())
            {
                case RDMOSaveResult.Success:
                    return RDMODeleteResult.Success;
                case RDMOSaveResult.Forbidden:
                    return RDMODeleteResult.AccessDenied;
                default:
                    return RDMODeleteResult.Error;
            }
        }
    }
}
