/*
 * Declares a private, parameterless function type that returns a result derived from
 * BaseResultEntity.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public sealed partial class RDMSWebApiClient : IRDMSClient
    {
        /// <summary>
        /// Covariant TResult lets a function returning a derived result fit a base-result delegate.
        /// </summary>
        private delegate TResult WebApiFunction<out TResult>() where TResult : BaseResultEntity;
    }
}
