/*
 * Maps session-tool connections to the descriptor registered for their tool type and sub type, and
 * answers support, visibility, quick-script and ID questions from it. The descriptor list is
 * filled once by the static constructor, and every lookup goes through Find, which returns the
 * first descriptor matching both type and sub type. Prepare builds a per-target copy of a session
 * tool by serializing it to JSON, substituting variables and loading it back. Run uses the matched
 * descriptor's runner to execute the tool against the current connection.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Collections.Generic;
    using System.Linq;

    using global::RemoteDesktopManager.AddOn;

    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Services;
    using Daldevel.Utils;

    public static class SessionToolTypeManager
    {
        #region Readonly

        /// <summary>
        /// Returns a new array on each read, so callers cannot add to or remove from the registered
        /// list through it.
        /// </summary>
        public static SessionToolConnectionTypeDescriptor[] Descriptors => _descriptors.ToArray();

        #endregion

        #region Fields

        /// <summary>
        /// Shared by all members and filled only once, by the static constructor; the order of
        /// entries decides which descriptor Find returns when two share a type and sub type.
        /// </summary>
        private static readonly List<SessionToolConnectionTypeDescriptor> _descriptors = new List<SessionToolConnectionTypeDescriptor>();

        #endregion

        #region Constructors

        static SessionToolTypeManager()
        {
            RegisterDescriptors();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Linear scan returning the first match, or null when none is registered. The sub type is
        /// compared after NullToEmpty and ToUpper on both sides, so "abc" and "ABC" match.
        /// </summary>
        public static SessionToolConnectionTypeDescriptor Find(SessionToolConnectionType sessionToolConnectionType, string connectionSubType)
        {
            foreach (var descriptor in _descriptors)
            {
                if (descriptor.ConnectionType == sessionToolConnectionType && descriptor.SubType.NullToEmpty().ToUpper() == connectionSubType.NullToEmpty().ToUpper())
                {
                    return descriptor;
                }
            }

            return null;
        }

        /// <summary>
        /// Falls back to MacroScriptToolVisibility.Default both for a null connection and for a
        /// tool type with no registered descriptor.
        /// </summary>
        public static MacroScriptToolVisibility GetDefaultVisibility(Connection sessionToolConnection)
        {
            if (sessionToolConnection == null)
            {
                return MacroScriptToolVisibility.Default;
            }

            var descriptor = Find(sessionToolConnection.Tools.ConnectionType, sessionToolConnection.Tools.ConnectionSubType);

            if (descriptor == null)
            {
                return MacroScriptToolVisibility.Default;
            }

            return descriptor.DefaultVisibility;
        }

        /// <summary>
        /// Concatenates "DS", the enum member name and the sub type; for a member named Foo with
        /// sub type "Bar" this gives "DSFooBar", and a null sub type adds nothing.
        /// </summary>
        public static string GetNameID(SessionToolConnectionType connectionType, string connectionSubType)
        {
            return "DS" + connectionType + connectionSubType;
        }

        /// <summary>
        /// Returns null for a null connection; otherwise it reads the tool type from Tools and the
        /// sub type from the connection itself.
        /// </summary>
        public static string GetTypeID(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            return GetTypeID(connection.Tools.ConnectionType, connection.ConnectionSubType);
        }

        /// <summary>
        /// An empty or null sub type yields just the enum member name, e.g. "Foo"; otherwise the
        /// two are joined with no separator, e.g. "FooBar".
        /// </summary>
        public static string GetTypeID(SessionToolConnectionType connectionType, string connectionSubType)
        {
            if (string.IsNullOrEmpty(connectionSubType))
            {
                return connectionType.ToString();
            }

            return connectionType + connectionSubType;
        }

        /// <summary>
        /// Yields null unless the connection is a session tool whose type and sub type have a
        /// registered descriptor; the message itself comes from that descriptor.
        /// </summary>
        public static QuickScriptMessage GetQuickScriptMessage(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            if (connection.ConnectionType != ConnectionType.SessionTool)
            {
                return null;
            }

            var descriptor = Find(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);

            if (descriptor == null)
            {
                return null;
            }

            return descriptor.GetQuickScriptMessage(connection);
        }

        /// <summary>
        /// Mirrors GetQuickScriptMessage's checks, returning false wherever that method returns
        /// null.
        /// </summary>
        public static bool IsQuickScriptSupported(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            if (connection.ConnectionType != ConnectionType.SessionTool)
            {
                return false;
            }

            var descriptor = Find(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);

            if (descriptor == null)
            {
                return false;
            }

            return descriptor.IsQuickScriptSupported;
        }

        /// <summary>
        /// Needs both a registered descriptor and approval from SupportManager for it.
        /// </summary>
        public static bool IsSupported(ToolConnection connection)
        {
            var descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

            return descriptor != null && SupportManager.IsSupported(descriptor);
        }

        /// <summary>
        /// Checks registration only; unlike the ToolConnection overload, SupportManager is not
        /// consulted.
        /// </summary>
        public static bool IsSupported(SessionToolConnectionType type, string subType)
        {
            return Find(type, subType) != null;
        }

        /// <summary>
        /// Returns null for a null session tool or when the substituted JSON cannot be loaded back
        /// into a Connection.
        /// </summary>
        public static Connection Prepare(Connection sessionTool, Connection connection)
        {
            if (sessionTool == null)
            {
                return null;
            }

            // Built from the session tool before any variable substitution and applied to the
            // loaded copy after it.
            var finalConnection = new ConnectionSubData(sessionTool);

            var json = SerializationManager.SaveObjectToString(sessionTool);
            // Variables are replaced first with the target connection's values; a session tool
            // with a parent then gets a second pass using its own values.
            json = VariableManager.ReplaceVariables(json, connection);

            if (sessionTool.Parent != null)
            {
                json = VariableManager.ReplaceVariables(json, sessionTool);
            }

            var connectionFromJson = SerializationManager.LoadObjectFromString<Connection>(json);

            if (connectionFromJson == null)
            {
                return null;
            }

            finalConnection.Restore(connectionFromJson);

            // The copy always takes user name, domain and password from the target connection's
            // tool settings, overriding whatever the JSON carried.
            connectionFromJson.Tools.UserName = connection.Tools.UserName;
            connectionFromJson.Tools.Domain = connection.Tools.Domain;
            connectionFromJson.Tools.Password = connection.Tools.Password;

            if (sessionTool.Parent != null)
            {
                // For a session tool with a parent, the copy is given the session tool's ID.
                connectionFromJson.ID = sessionTool.ID;
            }

            return connectionFromJson;
        }

        /// <summary>
        /// Returns null when no descriptor matches or the descriptor creates no runner; otherwise
        /// the runner's result is returned as is.
        /// </summary>
        public static ToolExecuteResult Run(Connection sessionTool, Connection currentConnection)
        {
            var descriptor = Find(sessionTool.Tools.ConnectionType, sessionTool.Tools.ConnectionSubType);

            if (descriptor == null)
            {
                return null;
            }

            var runner = descriptor.CreateRunner();

            if (runner == null)
            {
                return null;
            }

            return runner.Execute(sessionTool, currentConnection);
        }

        /// <summary>
        /// Registers 15 descriptors; a type or sub type missing here is unknown to Find and
        /// therefore to every lookup.
        /// </summary>
        private static void RegisterDescriptors()
        {
            _descriptors.Add(new CommandLineSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new TemplateSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new PSExecSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new PowerShellSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new PowerShellLocalSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new VBScriptSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new MacroSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new JitbitMarcoRecorderSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new AutoITSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new AutoHotKeySessionToolConnectionTypeDescriptor());
            _descriptors.Add(new WaspSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new WMISessionToolConnectionTypeDescriptor());
            _descriptors.Add(new DatabaseQuerySessionToolConnectionTypeDescriptor());
            _descriptors.Add(new ReportSessionToolConnectionTypeDescriptor());
            _descriptors.Add(new SSHCommandLineSessionToolConnectionTypeDescriptor());
        }

        #endregion
    }
}
