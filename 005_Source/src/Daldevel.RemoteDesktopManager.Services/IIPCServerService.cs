namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Texts of the host's IPC server used in the error report (Kernel.IPCServerService); registered by the host.
    /// </summary>
    public interface IIPCServerService
    {
        string NativeMessageWord { get; }

        string ModifyDataSourceWord { get; }

        string UpadteFormulaWord { get; }
    }
}
