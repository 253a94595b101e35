namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Texts of the data source analysis.
    /// </summary>
    public static class CultureManager
    {
        public static string Message_DataSourceInformationContent_Analysis_AccessData
        {
            get { return "User specific settings size: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_ConnectionAllowStates
        {
            get { return "Connection allowed states: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_ConnectionCacheVersion
        {
            get { return "Connection cache version: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Connections
        {
            get { return "Entries: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Contacts
        {
            get { return "Contacts: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_ContentCacheVersion
        {
            get { return "Content cache version: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Credentials
        {
            get { return "Credentials: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_CurrentDatabase
        {
            get { return "Offline allowed: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_CurrentRepository
        {
            get { return "Current vault: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_CurrentRepositoryID
        {
            get { return "Current vault ID: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_CustomImages
        {
            get { return "Custom images: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_DBVersion
        {
            get { return "Database version: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_DataEntries
        {
            get { return "Data entries: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_DataSourceId
        {
            get { return "Data source ID: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_DataSourceType
        {
            get { return "Data source type: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Description
        {
            get { return "Description: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Documents
        {
            get { return "Documents: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Entries
        {
            get { return "Entries: {0} (items: {1})"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_GeneralData
        {
            get { return "General settings size: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Group
        {
            get { return "Folders: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Name
        {
            get { return "Name: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_OfflineEngine
        {
            get { return " - Offline engine: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_OfflineMode
        {
            get { return " - Offline mode: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Provider
        {
            get { return "Provider: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_RTFNotes
        {
            get { return "RTF notes: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Repositories
        {
            get { return "Vaults: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_SQLConnections
        {
            get { return "Sessions: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_SecurityVersion
        {
            get { return "Security version: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_ServerVersion
        {
            get { return "Server version: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_Size
        {
            get { return "Entries size: "; }
        }

        public static string Message_DataSourceInformationContent_Analysis_SubConnections
        {
            get { return "Sub entries: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_ToolConnections
        {
            get { return "Session tools: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_TotalConnections
        {
            get { return "Total: {0}"; }
        }

        public static string Message_DataSourceInformationContent_Analysis_VirtualFolders
        {
            get { return "Virtual folders: {0}"; }
        }
    }
}
