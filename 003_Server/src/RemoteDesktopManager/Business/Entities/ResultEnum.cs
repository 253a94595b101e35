namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public static class ResultEnum
    {
        // The services layer compares results under this name; they are SaveResult values.
        public const SaveResult Success = SaveResult.Success;

        public const SaveResult SUCCESS = SaveResult.Success;

        public const SaveResult ATTACHMENTMAXIMUMSIZE = SaveResult.AttachmentMaximumSize;
    }
}
