/*
 * Exposes the static SyncTypeManager through ISyncTypeService, forwarding lookups and type ID
 * requests. The one descriptor array is served under each interface's expected element type.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class SyncTypeService : ISyncTypeService
    {
        public IConnectionTypeDescriptor[] Descriptors => SyncTypeManager.Descriptors;

        public string ServiceName => "Sync Type Service";

        /// <summary>
        /// The cast works through array covariance. It succeeds only if the array's runtime type is
        /// SyncTypeDescriptor[] or derived from it, and otherwise throws InvalidCastException. A
        /// null array passes through as null.
        /// </summary>
        SyncTypeDescriptor[] IBaseConnectionTypeService<SyncConnectionType, SyncTypeDescriptor>.Descriptors => (SyncTypeDescriptor[])Descriptors;

        SyncTypeDescriptor[] ISyncTypeService.Descriptors => (SyncTypeDescriptor[])Descriptors;

        public SyncTypeDescriptor Find(SyncConnectionType connectionType, string connectionSubType)
        {
            return SyncTypeManager.Find(connectionType, connectionSubType);
        }

        public string GetTypeID(SyncConnectionType connectionType, string connectionSubType)
        {
            return SyncTypeManager.GetTypeID(connectionType, connectionSubType);
        }
    }
}
