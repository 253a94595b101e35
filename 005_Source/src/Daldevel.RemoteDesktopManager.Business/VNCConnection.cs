namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The VNC settings of a <see cref="Connection"/>.
    /// </summary>
    public class VNCConnection
    {
        public VNCType VNCType { get; set; }

        public VNCEmbeddedType VNCEmbeddedType { get; set; }
    }
}
