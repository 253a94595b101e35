/*
 * Adapts the clipboard to the service interface by forwarding every member to the static
 * ClipboardManager, holding no state itself.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ClipboardService : IClipboardService
    {
        public bool CanPaste => ClipboardManager.CanPaste;

        public string ServiceName => nameof(ClipboardService);

        public bool Copy(string value)
        {
            // Plain copies pass a fixed false as the manager's second argument, while secure
            // copies go through CopySecure instead.
            return ClipboardManager.Copy(value, false);
        }

        public bool CopySecure(string value)
        {
            return ClipboardManager.CopySecure(value);
        }

        public string GetText()
        {
            return ClipboardManager.GetText();
        }

        public bool SetText(string text)
        {
            return ClipboardManager.SetText(text);
        }
    }
}
