/*
 * Maps a connection type and sub type to a name ID by forwarding to NameIDManager. There is one
 * overload per connection-type enum, so the compiler picks the matching manager overload from the
 * static type of the first argument.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class NameIDService : INameIDService
    {
        public string ServiceName => "NameID";

        /// <summary>
        /// The sub type string is passed on unchanged in every overload; nothing here checks it for
        /// null or empty.
        /// </summary>
        public string GetNameID(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            return NameIDManager.GetNameID(connectionType, connectionSubType);
        }

        public string GetNameID(GroupConnectionType connectionType, string connectionSubType)
        {
            return NameIDManager.GetNameID(connectionType, connectionSubType);
        }

        public string GetNameID(DataEntryConnectionType connectionType, string connectionSubType)
        {
            return NameIDManager.GetNameID(connectionType, connectionSubType);
        }

        public string GetNameID(ConnectionType connectionType, string connectionSubType)
        {
            return NameIDManager.GetNameID(connectionType, connectionSubType);
        }

        public string GetNameID(DocumentConnectionType connectionType, string connectionSubType)
        {
            return NameIDManager.GetNameID(connectionType, connectionSubType);
        }

        public string GetNameID(SyncConnectionType connectionType, string connectionSubType)
        {
            return NameIDManager.GetNameID(connectionType, connectionSubType);
        }
    }
}
