/*
 * Routes exception handling and exception matching to ErrorManager and returns its bool results
 * unchanged.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ErrorService : IErrorService
    {
        public string ServiceName => "ErrorService";

        public bool HandleError(Exception exception)
        {
            return ErrorManager.HandleError(exception);
        }

        /// <summary>
        /// T must derive from Exception, and messages is a params array, so a call with no messages
        /// passes an empty array.
        /// </summary>
        public bool IsException<T>(Exception exception, params string[] messages) where T : Exception
        {
            return ErrorManager.IsException<T>(exception, messages);
        }
    }
}
