namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One kind of a data entry (a data entry can be of several kinds, see <see cref="DataEntryConnection.ConnectionTypes"/>).
    /// </summary>
    public class DataEntryConnectionTypeInfo
    {
        public DataEntryConnectionTypeInfo()
        {
        }

        public DataEntryConnectionTypeInfo(DataEntryConnectionType dataEntryConnectionType, string subConnectionType)
        {
            DataEntryConnectionType = dataEntryConnectionType;
            SubConnectionType = subConnectionType;
        }

        public DataEntryConnectionType DataEntryConnectionType { get; set; }

        public string SubConnectionType { get; set; }

        /// <summary>
        /// The settings of an add-on kind, as XML.
        /// </summary>
        public string Data { get; set; }
    }
}
