namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class BaseResultEntity
    {
        public SaveResult Result { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>Whether the saved item existed on the server before (an update rather than a creation).</summary>
        public bool? Exists { get; set; }

        /// <summary>The error of the answer, as shown to the user.</summary>
        public static explicit operator string(BaseResultEntity entity)
        {
            return entity == null ? null : entity.ErrorMessage;
        }

        // The services layer compares results under these names; they are SaveResult values.
        public static class ResultResponse
        {
            public const SaveResult Success = SaveResult.Success;

            public const SaveResult UserLoginEmailAlreadyExists = SaveResult.UserLoginEmailAlreadyExists;
        }

        public static class ResultType
        {
            public const SaveResult Success = SaveResult.Success;
        }
    }
}
