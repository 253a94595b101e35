namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Values of a <see cref="Connection"/> kept beside its data.
    /// </summary>
    public class ConnectionMetaData
    {
        public string MacroConnectionID { get; set; }
    }
}
