/*
 * Extends the operation result with a typed payload, so an operation can return both a status and
 * data. Its factories hide the base ones with new rather than overriding them: called through this
 * type they return the typed result, and called through the base type they still return the
 * untyped one. Only Successful and the two-argument constructor set Data; every other path leaves
 * it at default(T).
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.Server.Managers.Pam
{
    public class PamOperationResultData<T> : PamOperationResult
    {

        public PamOperationResultData(SaveResult result) : base(result)
        {
        }

        public PamOperationResultData(SaveResult result, T data) : base(result)
        {
            Data = data;
        }

        /// <summary>
        /// Lifts an untyped result into a typed one, keeping its status and message while Data
        /// stays default(T); for example, a Forbidden result from a permission check can be
        /// returned where a typed result is expected.
        /// </summary>
        public PamOperationResultData(PamOperationResult baseObject) : base(baseObject)
        {
        }

        public T Data { get; protected set; }

        public static PamOperationResultData<T> Successful(T data)
        {
            return new PamOperationResultData<T>(SaveResult.Ok, data);
        }

        public static new PamOperationResultData<T> Failure
        {
            get
            {
                return new PamOperationResultData<T>(SaveResult.Failure);
            }
        }


        public static new PamOperationResultData<T> Forbidden
        {
            get
            {
                return new PamOperationResultData<T>(SaveResult.Forbidden);
            }
        }

        /// <summary>
        /// Ok carries no payload; use Successful to attach data.
        /// </summary>
        public static new PamOperationResultData<T> Ok
        {
            get
            {
                return new PamOperationResultData<T>(SaveResult.Ok);
            }
        }

        public static new PamOperationResultData<T> NotFound()
        {
            return new PamOperationResultData<T>(SaveResult.NotFound);
        }
        public static new PamOperationResultData<T> NotFound(string msg)
        {
            var result = new PamOperationResultData<T>(SaveResult.NotFound)
            {
                ErrorMessage = msg
            };
            return result;
        }

        /// <summary>
        /// Uses the same message format as the base class: right name, colon, then the
        /// access-denied text.
        /// </summary>
        public static new PamOperationResultData<T> PermissionDenied(SecurityRoleRight right)
        {
            var result = new PamOperationResultData<T>(SaveResult.Forbidden)
            {
                ErrorMessage = right.ToString() + ": " + MsgResources.ShowAccessDenied
            };
            return result;
        }

        public new static PamOperationResultData<T> Error(string msg)
        {
            var result = new PamOperationResultData<T>(SaveResult.Failure)
            {
                ErrorMessage = msg
            };
            return result;
        }

        new public static PamOperationResultData<T> InvalidData(string msg)
        {
            var result = new PamOperationResultData<T>(SaveResult.Invalid)
            {
                ErrorMessage = msg
            };
            return result;
        }
    }
}
