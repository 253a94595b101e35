/*
 * Holds static request values that callers set before calling Process, which acts on them in a
 * fixed order and then clears most of them. Process either closes the listed connections and
 * stops, or runs each step whose values are present: apply a filter, open one overridden
 * connection, switch data source, set a department filter, run the chosen Action on each listed
 * connection ID, and start a quick connection from a template.
 * GetConnectionCredentialFromCommandLine serves both opening paths and applies host, port, tab
 * title, user name and password overrides to a copy of the connection. Because the state is static
 * and shared, a value stays set across calls until something clears it.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business.Options;
using System.Security;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;
using System.Globalization;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class AutoOpenManager
    {
        /// <summary>
        /// Chooses what Process does with each entry in ConnectionIDs. ResetVariables sets it back
        /// to None, for which the loop runs no action but still pauses.
        /// </summary>
        public static ProtocolHandlerAction Action { get; set; }
        public static bool Close { get; set; }
        public static bool CloseOnDisconnnect { get; set; }
        public static Connection Connection { get; set; }
        public static Guid[] ConnectionIDs { get; set; }
        public static string CredentialID { get; set; }
        public static Guid DataSourceID { get; set; }
        public static string Department { get; set; }
        public static string Domain { get; set; }
        public static string DynamicCredentialID { get; set; }
        public static string Filter { get; set; }
        public static string HostName { get; set; }
        public static Connection[] LinkedConnections { get; set; }
        public static SecureString Password { get; set; }
        public static int Port { get; set; }
        public static string RDGateway { get; set; }
        public static string PortText
        {
            get { return Port.ToString(CultureInfo.InvariantCulture); }
            // Null or empty text leaves Port unchanged. Text that int.Parse rejects, such as "abc"
            // or a number beyond int range, sets Port to 0, which
            // GetConnectionCredentialFromCommandLine treats as no port override.
            set { if (!string.IsNullOrEmpty(value)) { try { Port = int.Parse(value); } catch { Port = 0; } } }
        }
        public static TabPageFocusType TabPage { get; set; }
        public static string TabPageText
        {
            get { return TabPage.ToString(); }
            set
            {
                // A null value resets focus to List, and a case-insensitive match of "Dashboard"
                // selects Dashboard. Any other text leaves TabPage as it was.
                if (value == null)
                {
                    TabPage = TabPageFocusType.List;
                    return;
                }

                if (string.Equals(value, TabPageFocusType.Dashboard.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    TabPage = TabPageFocusType.Dashboard;
                }

            }
        }
        public static string TabTitle { get; set; }
        public static string TemplateID { get; set; }
        public static string UserName { get; set; }

        public static void Process()
        {
            // A close request takes priority, so no other step runs; the variables are reset
            // inside CloseConnection.
            if (Close)
            {
                CloseConnection();
                return;
            }

            if (!string.IsNullOrEmpty(Filter))
            {
                string lastFilter = Filter;
                FilterManager.Filter = lastFilter;
                Kernel.UIService.ApplyFilter();
            }

            if (Connection != null)
            {
                // The overrides go onto a copy of the connection, and the copy is what gets
                // opened.
                Connection connection = GetConnectionCredentialFromCommandLine(Connection);
                if (connection != null)
                {
                    ConnectionManager.OpenConnection(connection);
                }
            }

            if (DataSourceID != Guid.Empty)
            {
                // Compares the GUID's default string form with the manager's stored ID string, so
                // the data source is reselected only when it differs. When a main form exists, the
                // data-source list is refreshed first.
                if (DataSourceID.ToString() != DataSourceManager.DataSourceID)
                {
                    if (Kernel.UIService.HasMainForm)
                    {
                        Kernel.UIService.RefreshDataSources();
                    }
                    Kernel.ActionService.SelectDataSource(DataSourceID);
                }
            }

            //Set department if any
            if (!string.IsNullOrEmpty(Department))
            {
                // The department is written only when no command-line department is set yet, so a
                // later Department value does not replace an earlier one.
                if (ArrayUtils.IsNullOrEmpty(ConnectionManager.DataSource.Filters.DepartmentCommandLine))
                {
                    ConnectionManager.DataSource.Filters.DepartmentCommandLine = new string[] { Department };
                    if (Kernel.UIService.HasMainForm)
                    {
                        Kernel.UIService.RefreshAllConnectionView();
                        Kernel.UIService.ApplyFilter();
                    }
                }
            }

            //Connection
            if (!ArrayUtils.IsNullOrEmpty(ConnectionIDs))
            {
                // When the connection manager is neither ready nor offline, the whole list is
                // skipped and not retried.
                if (ConnectionManager.IsReadyOrOffline)
                {
                    foreach (Guid connectionId in ConnectionIDs)
                    {
                        if (connectionId != Guid.Empty)
                        {
                            // FindConnection may give null for an unknown ID, and the helper
                            // passes that null straight on to the action service call.
                            Connection connection = GetConnectionCredentialFromCommandLine(ConnectionManager.FindConnection(connectionId, null));

                            switch (Action)
                            {

                                case ProtocolHandlerAction.Open:
                                case ProtocolHandlerAction.OpenDefault:
                                case ProtocolHandlerAction.OpenConnection:
                                    {
                                        Kernel.ActionService.OpenConnection(connection);
                                    }
                                    break;
                                case ProtocolHandlerAction.Edit:
                                case ProtocolHandlerAction.EditConnection:
                                    {
                                        Kernel.ActionService.EditConnection(connection);
                                    }
                                    break;
                                case ProtocolHandlerAction.ViewPassword:
                                    {
                                        Kernel.ActionService.ViewPassword(connection);
                                    }
                                    break;
                            }
                            // Waits 500 ms after each non-empty ID, whatever the Action, so
                            // successive requests are spaced out.
                            Kernel.UIService.Sleep(500);
                        }
                    }
                }
            }
            // Quick Connection

            if (!string.IsNullOrEmpty(TemplateID))
            {
                // A template needs a host. Without one, the error is shown and the method returns
                // after resetting, so the dashboard focus below is skipped.
                if (string.IsNullOrEmpty(HostName))
                {
                    Kernel.UIService.ShowErrorMessage(MsgResources.HostNameRequiredWithTemplate);
                    ResetVariables();
                    return;
                }

                // Unlike the connection path, quick connect takes every value as given, including
                // a Port of 0 and empty strings.
                QuickConnectParameter args = new QuickConnectParameter();
                args.HostName = HostName;
                args.Password = Password;
                args.Domain = Domain;
                args.UserName = UserName;
                args.Port = Port;
                args.DynamicCredentialID = DynamicCredentialID;
                args.CredentialID = CredentialID;
                args.QuickConnectType = TemplateID;
                args.RDGateway = RDGateway;
                args.TabTitle = TabTitle;
                Kernel.QuickConnectService.QuickConnect(args);
            }


            // ResetVariables does not clear TabPage, so a Dashboard setting stays in effect for
            // later calls until TabPageText changes it.
            if (TabPage == TabPageFocusType.Dashboard)
                Kernel.EmbeddedViewService.FocusDashboard();

            ResetVariables();

        }


        private static void CloseConnection()
        {
            // Closes each non-empty ID in turn, with a 500 ms pause after each; an empty or null
            // list only resets.
            if (!ArrayUtils.IsNullOrEmpty(ConnectionIDs))
            {
                foreach (Guid connectionId in ConnectionIDs)
                {
                    if (connectionId != Guid.Empty)
                    {
                        OpenedConnectionManager.Close(connectionId);
                        Kernel.UIService.Sleep(500);
                    }
                }
            }
            ResetVariables();
        }


        //Update the connection depending on the command line
        private static Connection GetConnectionCredentialFromCommandLine(Connection connection)
        {
            // Returns null for null input, so callers can pass a lookup result straight in.
            if (connection == null)
                return null;
            Connection connectionCopy = connection.Copy(null);
            if (!string.IsNullOrEmpty(HostName))
                connectionCopy.HostFull = HostName;
            // Overrides Port only when it is positive, so the 0 left by ResetVariables or by a
            // failed PortText parse keeps the connection's own port.
            if (Port > 0)
                connectionCopy.HostPort = Port;
            if (!string.IsNullOrEmpty(TabTitle))
                connectionCopy.TabTitle = TabTitle;

            // Supplying a user name or a password clears CredentialConnectionID on the copy before
            // the explicit value is stored. The password is turned from the SecureString into a
            // plain string for HostPassword.
            if (!string.IsNullOrEmpty(UserName))
            {
                connectionCopy.CredentialConnectionID = string.Empty;
                connectionCopy.HostUserName = UserName;
            }
            if (!StringUtils.IsNullOrEmpty(Password))
            {
                connectionCopy.CredentialConnectionID = string.Empty;
                connectionCopy.HostPassword = StringUtils.FromSecureString(Password);
            }
            return connectionCopy;
        }

        private static void ResetVariables()
        {
            // Clears the request values so the next Process call starts fresh, and ConnectionIDs
            // becomes an empty array rather than null. Filter, Department, TabPage, TabTitle,
            // DynamicCredentialID and CloseOnDisconnnect are not touched here and keep their
            // values.
            Connection = null;
            Action = ProtocolHandlerAction.None;
            ConnectionIDs = new Guid[] { };
            CredentialID = string.Empty;
            Domain = string.Empty;
            UserName = string.Empty;
            HostName = string.Empty;
            Password = null;
            Port = 0;
            RDGateway = null;
            TemplateID = string.Empty;
            DataSourceID = Guid.Empty;
            LinkedConnections = null;
            Close = false;


        }
    }
}
