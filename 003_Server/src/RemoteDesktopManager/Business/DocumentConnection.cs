namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a document entry (<see cref="ConnectionType.Document"/>).
    /// </summary>
    public class DocumentConnection
    {
        public DocumentConnectionType DocumentType { get; set; }

        public string ConnectionSubType { get; set; }

        public string Filename { get; set; }

        public DocumentDataMode DocumentDataMode { get; set; }

        /// <summary>
        /// The content of a document stored in the data source.
        /// </summary>
        public byte[] Data { get; set; }

        public DocumentConnection Clone()
        {
            var clone = (DocumentConnection)MemberwiseClone();
            clone.Data = Data == null ? null : (byte[])Data.Clone();
            return clone;
        }
    }
}
