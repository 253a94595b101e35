/*
 * Wraps the status of an operation as a SaveResult plus an error message, with static factories
 * for common outcomes. Each factory property or method builds a fresh instance, so callers never
 * share one result object. Success means exactly SaveResult.Ok, and every other status, including
 * NotFound, Forbidden and Invalid, counts as failure. Factories that take text store it in
 * ErrorMessage through an object initializer, which compiles because the setter is protected and
 * the initializer runs inside the class.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.Server.Managers.Pam
{
    public class PamOperationResult
    {

        public PamOperationResult(SaveResult result)
        {
            this.Result = result;
            // The message starts empty rather than null, so reading it needs no null check.
            ErrorMessage = String.Empty;
        }

        /// <summary>
        /// Copies another result's status and message; the typed result class relies on it to
        /// rewrap an untyped result.
        /// </summary>
        public PamOperationResult(PamOperationResult other)
        {
            this.Result = other.Result;
            ErrorMessage = other.ErrorMessage;
        }

        public static PamOperationResult Failure {
            get {
                return new PamOperationResult(SaveResult.Failure);
            }
        }

        public static PamOperationResult Forbidden
        {
            get
            {
                return new PamOperationResult(SaveResult.Forbidden);
            }
        }

        public static PamOperationResult Ok
        {
            get
            {
                return new PamOperationResult(SaveResult.Ok);
            }
        }

        /// <summary>
        /// Without a message argument, ErrorMessage stays empty.
        /// </summary>
        public static PamOperationResult NotFound()
        {
            return new PamOperationResult(SaveResult.NotFound);
        }

        public static PamOperationResult NotFound(string msg)
        {
            var result = new PamOperationResult(SaveResult.NotFound)
            {
                ErrorMessage = msg
            };
            return result;
        }

        /// <summary>
        /// The message is the right's enum name, a colon and the resource's access-denied text, so
        /// it names the specific right that was missing.
        /// </summary>
        public static PamOperationResult PermissionDenied(SecurityRoleRight right)
        {
            var result = new PamOperationResult(SaveResult.Forbidden)
            {
                ErrorMessage = right.ToString() + ": " + MsgResources.ShowAccessDenied
            };
            return result;
        }

        public SaveResult Result
        {
            get; private set;
        }

        public bool HasSucceeded
        {
            get
            {
                return Result == SaveResult.Ok;
            }
        }

        public bool HasFailed
        {
            get
            {
                return !HasSucceeded;
            }
        }

        public String ErrorMessage { get; protected set; }

        public static PamOperationResult Error(string msg)
        {
            var result =  new PamOperationResult(SaveResult.Failure)
            {
                ErrorMessage = msg
            };
            return result;
        }

        public static PamOperationResult InvalidData(string msg)
        {
            var result = new PamOperationResult(SaveResult.Invalid)
            {
                ErrorMessage = msg
            };
            return result;
        }
    }
}
