namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Data an embedded session keeps with its entry: a file (<see cref="Path"/>) or raw <see cref="Data"/>, of a given kind.
    /// </summary>
    public class EmbeddedDataInfo
    {
        public EmbeddedDataInfo(string path, string subType)
        {
            this.Path = path;
            this.SubType = subType;
        }

        public byte[] Data { get; set; }

        public string Path { get; }

        public string SubType { get; }
    }
}
