/*
 * Holds the settings a caller passes when opening the connection editor, and the result it gets
 * back; both are plain property bags with no behaviour beyond the defaults set in the constructor.
 */
using Services;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ConnectionEditorParameters : IConnectionEditorParameters
    {
        /// <summary>
        /// Sets the defaults: edit mode EditIfAudit, no override, general tab and sidebar shown,
        /// and all other flags false. Connection is not assigned here, so it stays null until the
        /// caller sets it.
        /// </summary>
        public ConnectionEditorParameters()
        {
	        this.ActionTag = null;
            ConnectionEditMode = ConnectionEditMode.EditIfAudit;
            ConnectionOverrideMode = ConnectionOverrideMode.None;
	        ShowGeneralTab = true;
            this.ShowSidebar = true;
	        this.FragmentListenerTag = null;
            this.IsModal = false;
            this.CanChangeType = false;
            this.IsMyDefaultCredentialsMode = false;
            this.IsMyDefaultPrivateKeyMode = false;
            this.IsNew = false;
        }

        public string ActionTag { get; set; }

         public bool CanChangeType { get; set; }

	    public Business.Connection Connection { get; set; }

        public ConnectionEditMode ConnectionEditMode { get; set; }

        public ConnectionOverrideMode ConnectionOverrideMode { get; set; }

	    public string FragmentListenerTag { get; set; }

        public bool IsModal { get; set; }

        public bool IsMyDefaultCredentialsMode { get; set; }

        public bool IsMyDefaultPrivateKeyMode { get; set; }

        public bool IsNew { get; set; }

        public bool ShowGeneralTab { get; set; }

        public bool ShowSidebar { get; set; }
    }

    public class ConnectionEditorResult : IConnectionEditorResult
    {
        /// <summary>
        /// Starts false, so a result that is never set reports no edit.
        /// </summary>
        public bool Edited { get; set; }
    }
}
