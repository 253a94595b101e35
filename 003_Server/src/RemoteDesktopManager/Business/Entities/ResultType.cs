namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public static class ResultType
    {
        // The services layer compares results under this name; they are SaveResult values.
        public const SaveResult Success = SaveResult.Success;
    }
}
