namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the user answered in the support message dialog.
    /// </summary>
    public interface ISupportMessageResult
    {
        bool Canceled { get; }

        EmailInfo EmailInfo { get; }

        bool SendDataSourceInfo { get; }

        bool SendDiagnostic { get; }
    }
}
