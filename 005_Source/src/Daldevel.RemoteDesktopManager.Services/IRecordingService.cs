namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Session recording of the host application (Kernel.RecordingService); registered by the host.
    /// </summary>
    public interface IRecordingService
    {
        string PlaylistFolderName { get; }
    }
}
