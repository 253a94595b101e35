using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The account returned by the Azure AD sign-in is not the one that was asked for.
    /// </summary>
    public class AdalUserMismatchConnectionException : Exception
    {
        public AdalUserMismatchConnectionException(string requestedUser, string returnedUser)
            : base(string.Format("The user \"{0}\" was requested but \"{1}\" was authenticated.", requestedUser, returnedUser))
        {
            this.RequestedUser = requestedUser;
            this.ReturnedUser = returnedUser;
        }

        public string RequestedUser { get; }

        public string ReturnedUser { get; }
    }
}
