namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a kind of session tool (macro, script, command run on a session).
    /// </summary>
    public abstract class SessionToolConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract SessionToolConnectionType ConnectionType { get; }

        public override object TypeValue
        {
            get { return ConnectionType; }
        }

        public virtual MacroScriptToolVisibility DefaultVisibility
        {
            get { return default(MacroScriptToolVisibility); }
        }

        public virtual bool IsQuickScriptSupported
        {
            get { return false; }
        }

        /// <summary>Creates what runs the tool; by default, what says that the tool is not supported on this platform.</summary>
        public virtual ISessionToolRunner CreateRunner()
        {
            return new UnsupportedSessionToolRunner(Name);
        }

        public virtual QuickScriptMessage GetQuickScriptMessage(Connection connection)
        {
            return null;
        }
    }
}
