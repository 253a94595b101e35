namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The name identifiers of the kinds of entries: a prefix for the kind, then the type and the sub type
    /// (as <see cref="SessionToolTypeManager.GetNameID"/> does for the session tools).
    /// </summary>
    public static class NameIDManager
    {
        public static string GetNameID(ConnectionType connectionType, string connectionSubType)
        {
            return connectionType + connectionSubType;
        }

        public static string GetNameID(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            return "CredentialResolver_" + connectionType + connectionSubType;
        }

        public static string GetNameID(DataEntryConnectionType connectionType, string connectionSubType)
        {
            return "DataEntry_" + connectionType + connectionSubType;
        }

        public static string GetNameID(DocumentConnectionType connectionType, string connectionSubType)
        {
            return "Doc_" + connectionType + connectionSubType;
        }

        public static string GetNameID(GroupConnectionType connectionType, string connectionSubType)
        {
            return "Group_" + connectionType + connectionSubType;
        }

        public static string GetNameID(SyncConnectionType connectionType, string connectionSubType)
        {
            return "Sync_" + connectionType + connectionSubType;
        }
    }
}
