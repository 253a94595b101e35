namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// A file attached to a message sent to the support.
    /// </summary>
    public class RDMOEmailAttachment
    {
        public byte[] Bytes { get; set; }

        public string Name { get; set; }
    }
}
