/*
 * Turns the process's start-up arguments into one action: opening a connection file or protocol
 * link directly, or parsing switches and then opening, closing, filtering, changing passwords,
 * registering a serial or opening a template. ProcessArguments screens single start-up flags, then
 * Run routes files and links and otherwise prints a banner, parses with the lazily built
 * CommandLineManager and calls ExecuteAction. ProcessCommandLineSwitches copies switch values into
 * static fields and picks one action for ExecuteAction to dispatch, and most actions stage their
 * work in AutoOpenManager rather than opening anything here. Results are 0 for success, -1 for
 * failure, or null when no code is reported, as when work is staged in AutoOpenManager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Daldevel.Utils.CommandLine;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// All parsed values live in static fields, so they persist across calls for the lifetime of
    /// the process.
    /// </summary>
    public static class ConsoleManager
    {

        /// <summary>
        /// Names under which switches are registered with the parser in Init; the ones with a
        /// leading slash are not registered and are compared whole against a single argument in
        /// ProcessArguments.
        /// </summary>
        public const string SwitchChangePassword = "changepassword:";
        public const string SwitchClose = "close";
        public const string SwitchCloseOnDisconnect = "CloseOnDisconnect";
        public const string SwitchDataSource = "datasource:";
        public const string SwitchDepartment = "department:";
        public const string SwitchDomain = "domain";
        public const string SwitchFilter = "filter:";
        public const string SwitchHelp1 = "Help";
        public const string SwitchHelp2 = "?";
        public const string SwitchHost = "host";
        public const string SwitchPassword = "password";
        public const string SwitchPort = "port";
        public const string SwitchProfiler = "/profiler";
        public const string SwitchRegisterSerial = "registerserial";
        public const string SwitchRegisterUser = "registeruser";
        public const string SwitchRestart = "/Restarting";
        public const string SwitchRestartKeepassPlugin = "KEEPASS";
        public const string SwitchSession = "session:";
        public const string SwitchSilentStartUp = "/Silent";
        public const string SwitchTabPage = "tabpage";
        public const string SwitchTabTitle = "tabtitle";
        public const string SwitchTemplate = "template";
        public const string SwitchUsername = "username";


        /// <summary>
        /// Exit values handed back to the caller; a null int? means no value is reported.
        /// </summary>
        private const int Success = 0;
        private const int Failure = -1;
        /// <summary>
        /// Chosen by ProcessCommandLineSwitches; the field below starts as Open, the enum's zero
        /// value, until a switch picks another.
        /// </summary>
        private enum ConsoleAction { Open, ChangePassword, Register, Template, Close, Filter, Help, None }
        private static ConsoleAction _consoleAction;

        private static CommandLineManager _commandLineManager;
        /// <summary>
        /// Built on first read, and Init is called only after the field is assigned, so Init's own
        /// reads of this property find it non-null and do not recurse.
        /// </summary>
        public static CommandLineManager CommandLineManager
        {
            get
            {
                if (_commandLineManager == null)
                {
                    _commandLineManager = new CommandLineManager();
                    Init();
                }

                return _commandLineManager;
            }
        }

        private static bool _consoleMode;
        /// <summary>
        /// Set to true by Run once an argument is not handled as a file or protocol link.
        /// </summary>
        public static bool ConsoleMode
        {
            get { return _consoleMode; }
            private set { _consoleMode = value; }
        }

        private static bool _restartSwitchFound;
        /// <summary>
        /// Raised when the restart flag is the only argument.
        /// </summary>
        public static bool RestartSwitchFound
        {
            get { return _restartSwitchFound; }
            private set { _restartSwitchFound = value; }
        }

        /// <summary>
        /// Session GUIDs parsed from the comma-separated session switch; an empty value yields an
        /// empty array.
        /// </summary>
        private static Guid[] _connectionIDs;

        /// <summary>
        /// Stays null unless the datasource switch carries a valid GUID.
        /// </summary>
        private static Guid? _dataSourceID;

        private static string _department;

        private static string _domain;

        private static string _filter;

        private static bool _helpSwitchFound;

        private static string _host;

        private static string _changePasswordNewPassword;

        private static string _registrationUsername;

        private static string _registrationSerial;

        private static string _password;

        private static string _port;

        private static string _tabPageText;

        private static string _tabTitle;

        private static string _templateName;

        private static string _username;

        /// <summary>
        /// Rebuilt on every read: null without a data source or session IDs, otherwise the
        /// connections that ConnectionManager can find, with IDs that match nothing silently
        /// dropped.
        /// </summary>
        private static Connection[] _connections
        {
            get
            {
                if (_dataSource == null)
                {
                    return null;
                }

                // An empty ID array also gives null rather than an empty array, so callers test
                // with IsNullOrEmpty.
                if (_connectionIDs == null || _connectionIDs.Length == 0)
                {
                    return null;
                }

                var connections = new List<Connection>();

                foreach (Guid guid in _connectionIDs)
                {
                    Connection connection = ConnectionManager.FindConnection(guid, null);

                    if (connection != null)
                    {
                        connections.Add(connection);
                    }
                }

                return connections.ToArray();
            }
        }

        /// <summary>
        /// Looked up again on each read, so it is null both when no ID was given and when
        /// DataSourceManager knows no such ID.
        /// </summary>
        private static BaseConnectionDataSource _dataSource
        {
            get
            {
                if (_dataSourceID.HasValue)
                {
                    return DataSourceManager.FindDataSource(_dataSourceID.Value);
                }

                return null;
            }
        }

        private static string _helpMessage
        {
            get { return MsgResources.ConsoleManagerHelpMessage; }
        }

        /// <summary>
        /// Starts the running executable again through the shell with the "runas" verb, which asks
        /// Windows for elevation, passing the given arguments.
        /// </summary>
        public static Process ExecuteRestartTask(string arguments)
        {
            Process p = Process.Start(new ProcessStartInfo(FileManager.ExecutablePath)
            {
                UseShellExecute = true,
                Verb = "runas",
                Arguments = arguments
            });

            if (p != null)
            {
                // Process.Start can return null when the shell reuses a process, so the wait runs
                // only for a real process and lasts at most 1298 ms; the process is returned
                // whether or not it has exited.
                p.WaitForExit(1298);
            }

            return p;
        }

        /// <summary>
        /// Entry point for raw start-up arguments: null or an empty array reports nothing, a single
        /// recognised flag is handled here, and anything else goes to Run only if
        /// InstanceManager.CheckInstance(true) allows it, else -1.
        /// </summary>
        public static int? ProcessArguments(string[] args)
        {
            if (args == null)
            {
                return null;
            }

            if (args.Length == 1)
            {
                string arg = args[0];

                // Comparisons ignore case, so "/restarting" matches as well; the flag only counts
                // when it is the sole argument.
                if (StringUtils.AreCaseInsensitiveEquals(arg, SwitchRestart))
                {
                    // Always keep this on top to find if we have a Auto Restarting on the command line
                    RestartSwitchFound = true;
                    // Pauses the thread 1376 ms before reporting nothing.
                    Thread.Sleep(1376);
                    return null;
                }

                if (StringUtils.AreCaseInsensitiveEquals(arg, SwitchSilentStartUp))
                {
                    return null;
                }

                if (StringUtils.AreCaseInsensitiveEquals(arg, SwitchProfiler))
                {
                    Kernel.ProfileService.ShowViewer();
                    return null;
                }

                // A lone argument that is not one of the three flags, such as a file path or link,
                // is passed on as a one-element array.
                if (InstanceManager.CheckInstance(true))
                {
                    return Run(new[] { arg });
                }

                return Failure;
            }

            // Several arguments always mean switches or a mix, so they go to Run as they are.
            if (args.Length > 1)
            {
                if (InstanceManager.CheckInstance(true))
                {
                    return Run(args);
                }

                return Failure;
            }

            return null;
        }

        /// <summary>
        /// Asks the parser to reset and then registers the switches and help message again through
        /// Init; the parsed static fields are not touched here.
        /// </summary>
        public static void Reset()
        {
            CommandLineManager.Reset();
            Init();
        }

        /// <summary>
        /// Callers must pass a non-null array. A single existing file path or a "shell:" or
        /// protocol link is handled without printing the console banner.
        /// </summary>
        public static int? Run(string[] args)
        {
            if (args.Length == 1)
            {
                string arg = args[0];

                // The file test comes first, so a path that also starts with "shell:" would be
                // opened as a file.
                if (File.Exists(arg))
                {
                    return ProcessFile(arg);
                }

                // Both prefixes are matched ignoring case with the invariant culture.
                if (arg.StartsWith("shell:", true, CultureInfo.InvariantCulture) || arg.StartsWith(ProtocolHandlerConstant.URL_PROTOCOL_NAME, true, CultureInfo.InvariantCulture))
                {
                    return ProtocolHandlerManager.Process(arg);
                }
            }

            ConsoleMode = true;

            PrintMessage(string.Empty);
            PrintMessage(string.Concat(Kernel.ApplicationService.ApplicationName, " ", Kernel.SystemService.AssemblyVersion));
            PrintMessage(string.Format(MsgResources.ConsoleManagerCopyright, DateTime.Now.Year));

            // Parsing happens only for a non-empty array; with no arguments the banner alone
            // yields 0, while a parse that returns false yields -1.
            if (args.Length != 0 && CommandLineManager.Process(args))
            {
                return ExecuteAction();
            }

            return args.Length == 0 ? Success : Failure;
        }

        /// <summary>
        /// Runs the chosen action: switch errors give -1, help is printed before options load, and
        /// Close, Filter, Register and Template run without a data source, while Open and
        /// ChangePassword need one plus an enterprise edition.
        /// </summary>
        private static int? ExecuteAction()
        {
            if (ProcessCommandLineSwitches() == false)
            {
                return Failure;
            }

            // Help wins over any action chosen by the other switches.
            if (_helpSwitchFound)
            {
                return PrintHelp();
            }

            // Options are loaded here because the actions below read OptionManager.Options.
            OptionManager.LoadOptions();

            // Only the actions that do not need a data source are dispatched here; Open and
            // ChangePassword fall through.
            switch (_consoleAction)
            {
                case ConsoleAction.Close:
                    return Close();
                case ConsoleAction.Filter:
                    return Filter();
                case ConsoleAction.Register:
                    return RegisterSerial();
                case ConsoleAction.Template:
                    return OpenTemplate();
            }

            // Also reached when the datasource switch was left out, because _dataSource is then
            // null.
            if (_dataSource == null)
            {
                UIService.ShowErrorMessage(MsgResources.ConsoleManagerDataSourceNotFound, false);
                PrintMessage(MsgResources.ConsoleManagerDataSourceNotFound);
                return Failure;
            }

            // Selects and reloads only when ConnectionManager is on another data source or has an
            // empty cache, so a repeat run on the loaded source skips the reload.
            if (ConnectionManager.DataSource == null ||
                ConnectionManager.DataSource.ID != _dataSource.ID ||
                ConnectionManager.ConnectionsCache.Length == 0)
            {
                ActionService.SelectDataSource(_dataSource.ID);

                // If selection did not switch ConnectionManager to the requested source, the
                // source is assigned directly before loading its connections.
                if (ConnectionManager.DataSource.ID != _dataSource.ID)
                {
                    ConnectionManager.DataSource = _dataSource;
                }

                ConnectionManager.LoadConnections(_dataSource);
            }

            // With no session given, or none of its IDs found, only the data source (and
            // department, if given) is staged for AutoOpenManager and nothing is reported.
            if (ArrayUtils.IsNullOrEmpty(_connections))
            {
                AutoOpenManager.DataSourceID = _dataSource.ID;

                if (!string.IsNullOrEmpty(_department) && _dataSource != null)
                {
                    AutoOpenManager.Department = _department;
                }

                return null;
            }

            // The enterprise check applies only once specific connections have been found.
            if (!RegistrationManager.IsEnterpriseEdition)
            {
                PrintMessage(MsgResources.ConsoleManagerEnterpriseOnly);
                return Failure;
            }

            // ExecuteAction has already dispatched the other actions, so only Open and
            // ChangePassword reach this switch.
            switch (_consoleAction)
            {
                case ConsoleAction.Open:
                    return Open();
                case ConsoleAction.ChangePassword:
                    return ChangePassword();
                default:
                    PrintMessage(MsgResources.ConsoleManagerNoActionSpecified);
                    return Failure;
            }
        }

        /// <summary>
        /// Needs at least one session GUID; the IDs are staged with the close flag for
        /// AutoOpenManager to act on, even if no connection with those IDs exists.
        /// </summary>
        private static int? Close()
        {
            if (ArrayUtils.IsNullOrEmpty(_connectionIDs))
            {
                return Failure;
            }

            AutoOpenManager.ConnectionIDs = _connectionIDs;
            AutoOpenManager.Close = true;

            return Success;
        }

        /// <summary>
        /// Stages the filter text and tab page for AutoOpenManager and reports nothing.
        /// </summary>
        private static int? Filter()
        {
            AutoOpenManager.Filter = _filter;

            AutoOpenManager.TabPageText = _tabPageText;

            return null;
        }

        /// <summary>
        /// Opens each listed connection, but embedded connections and groups are only collected for
        /// AutoOpenManager; if any is collected the result becomes null instead of 0.
        /// </summary>
        private static int? Open()
        {
            if (ArrayUtils.IsNullOrEmpty(_connections))
            {
                return Failure;
            }

            var result = new int?(Success);

            var connectionIDs = new List<Guid>();

            AutoOpenManager.Action = ProtocolHandlerAction.OpenConnection;

            foreach (Connection connection in _connections)
            {
                // Deferred entries need the data source ID so AutoOpenManager can find them again.
                if (connection.OpenEmbedded || connection.ConnectionType == ConnectionType.Group)
                {
                    AutoOpenManager.DataSourceID = _dataSource.ID;
                    connectionIDs.Add(connection.ID);
                    result = null;
                    continue;
                }

                // The "opening" notice is printed only when the silent-shortcut option is off.
                if (OptionManager.Options.OpenSessionShortcutSilent == false)
                {
                    PrintMessage(string.Format(MsgResources.ConsoleManagerOpeningSessionX, connection.Name), false);
                }

                // && binds tighter than ||, so a second session is allowed when the connection
                // says True, or says Default while the global option allows it; with the global
                // option off and Default, an already focusable connection is not opened again.
                if (!(OptionManager.Options.AllowMultipleConnectionPerSession &&
                      connection.MetaInformation.AllowMultipleConnections == DefaultBoolean.Default ||
                      connection.MetaInformation.AllowMultipleConnections == DefaultBoolean.True))
                {
                    // Reconnecting or focusing returns at once, so any later connections in the
                    // list are not processed and nothing is staged.
                    if (ConnectionManager.CanFocusConnection(connection))
                    {
                        if (OptionManager.Options.ReconnectOnDoubleClick)
                        {
                            if (ConnectionManager.CanCloseConnection(connection))
                            {
                                ActionService.Reconnect(connection);
                                return null;
                            }
                        }

                        ConnectionManager.FocusConnection(connection);
                        return null;
                    }
                }

                // The rest open straight away in a new session or embedded, as the mode allows.
                ConnectionManager.OpenConnection(connection, OpenConnectionMode.NewSessionOrEmbedded);
            }

            // Staged after the loop so every deferred ID is in the array, along with the tab,
            // host, port, user, domain and password overrides from the command line.
            AutoOpenManager.ConnectionIDs = connectionIDs.ToArray();

            AutoOpenManager.TabPageText = _tabTitle;
            AutoOpenManager.TabTitle = _tabTitle;
            AutoOpenManager.TabPageText = _tabPageText;

            AutoOpenManager.HostName = _host;
            AutoOpenManager.PortText = _port;

            AutoOpenManager.UserName = _username;

            AutoOpenManager.Domain = _domain;

            // The password is handed over as a SecureString built from the switch text.
            AutoOpenManager.Password = StringUtils.ToSecureString(_password);

            return result;
        }

        /// <summary>
        /// Needs both a template name and a host; only a local template that opens embedded is
        /// staged for AutoOpenManager with the overrides, and the template's name is passed as
        /// TemplateID.
        /// </summary>
        private static int? OpenTemplate()
        {
            if (string.IsNullOrEmpty(_templateName) || string.IsNullOrEmpty(_host))
            {
                PrintMessage(MsgResources.ConsoleManagerInvalidParameters);
                return Failure;
            }

            // Lookup is by the name given on the command line.
            Connection connection = TemplateManager.FindLocalTemplate(_templateName);
            if (connection != null)
            {
                // A found template that does not open embedded yields -1 with no message printed.
                if (connection.OpenEmbedded)
                {
                    AutoOpenManager.TemplateID = _templateName;

                    AutoOpenManager.TabPageText = _tabPageText;
                    AutoOpenManager.TabTitle = _tabTitle;

                    AutoOpenManager.HostName = _host;
                    AutoOpenManager.PortText = _port;

                    AutoOpenManager.UserName = _username;

                    AutoOpenManager.Domain = _domain;

                    AutoOpenManager.Password = StringUtils.ToSecureString(_password);

                    AutoOpenManager.Action = ProtocolHandlerAction.OpenConnection;

                    return null;
                }

                return Failure;
            }

            PrintMessage(MsgResources.ConsoleManagerUnableToFindTheTemplate);
            return Failure;
        }

        /// <summary>
        /// Sets the new password on each found connection and saves each one that accepts it to the
        /// selected data source; returns 0 even when some refuse, since each result is only
        /// printed.
        /// </summary>
        private static int ChangePassword()
        {
            if (ArrayUtils.IsNullOrEmpty(_connections))
            {
                return Failure;
            }

            foreach (Connection connection in _connections)
            {
                // SetPassword returning false means nothing is saved for that connection.
                if (connection.SetPassword(_changePasswordNewPassword))
                {
                    ConnectionManager.SaveConnection(_dataSource, connection);
                    PrintMessage(string.Format(MsgResources.ConsoleManagerPasswordChangedForX, connection.Name));
                }
                else
                {
                    PrintMessage(string.Format(MsgResources.ConsoleManagerThePpasswordCantBeChangedForX, connection.Name));
                }
            }

            return Success;
        }

        /// <summary>
        /// Applies the name and serial from the command line, then checks them; options are saved
        /// only when the check leaves an enterprise edition.
        /// </summary>
        private static int RegisterSerial()
        {
            OptionManager.Options.RegistrationName = _registrationUsername;

            RegistrationManager.Serial = _registrationSerial;

            // The error value is only used for the failure message; success is judged by
            // IsEnterpriseEdition alone.
            RegistrationError error = RegistrationManager.CheckRegistration(true);

            if (RegistrationManager.IsEnterpriseEdition)
            {
                OptionManager.SaveOptions(false);
                PrintMessage(MsgResources.ConsoleManagerRegistrationSuccessful);
                return Success;
            }

            PrintMessage(MsgResources.ConsoleManagerInvalidSerialNumberSpecified);

            OptionManager.Options.RegistrationName = _registrationUsername;
            RegistrationManager.Serial = _registrationSerial;

            // Prints the enum name of the RegistrationError, then returns -1.
            PrintMessage(string.Concat("Error: ", error.ToString()));
            return Failure;
        }

        /// <summary>
        /// Picks one connection from a loaded file: a single entry is used as is; otherwise the
        /// first non-credential entry whose type supports opening, else the first credential, else
        /// null.
        /// </summary>
        private static Connection GetConnectionToOpen(Connection[] connections)
        {
            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return null;
            }

            // For example, [credential, remote desktop] skips the credential in the first pass and
            // returns the remote desktop entry if its type can be opened.
            if (connections.Length == 1)
            {
                return connections[0];
            }

            foreach (Connection connection in connections)
            {
                if (connection.ConnectionType != ConnectionType.Credential)
                {
                    if (ConnectionTypeManager.SupportOpen(connection.ConnectionType, connection.ConnectionSubType))
                    {
                        return connection;
                    }
                }
            }

            // Reached only when no non-credential entry can be opened.
            foreach (Connection connection in connections)
            {
                if (connection.ConnectionType == ConnectionType.Credential)
                {
                    return connection;
                }
            }

            return null;
        }

        /// <summary>
        /// Guarded so it does nothing before the parser exists; the property getter calls it right
        /// after creating the parser, and Reset calls it again.
        /// </summary>
        private static void Init()
        {
            if (_commandLineManager == null)
            {
                return;
            }

            // Help is registered as one bool switch with two names; the other bool switches are
            // Close and CloseOnDisconnect, and the rest take values.
            CommandLineManager.RegisterCommandLineSwitch(new BoolCommandLineOption(SwitchHelp1, SwitchHelp2));
            CommandLineManager.RegisterCommandLineSwitch(new BoolCommandLineOption(SwitchClose));
            CommandLineManager.RegisterCommandLineSwitch(new BoolCommandLineOption(SwitchCloseOnDisconnect));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchFilter));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchDataSource));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchDepartment));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchSession));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchChangePassword));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchRegisterUser));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchRegisterSerial));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchHost));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchPort));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchUsername));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchDomain));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchPassword));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchTabPage));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchTabTitle));
            CommandLineManager.RegisterCommandLineSwitch(new ValueCommandLineOption(SwitchTemplate));

            // The parser gets the localized help text as its default message.
            CommandLineManager.DefaultMessage = _helpMessage;
        }

        /// <summary>
        /// Copies switch values into fields and picks the action in a fixed precedence: Close,
        /// Filter, ChangePassword, Register, then Open when no template is given, else Template.
        /// Returns false on a bad GUID or missing companion values.
        /// </summary>
        private static bool ProcessCommandLineSwitches()
        {
            // Looks the help option up by its first name and falls back to the second.
            var helpSwitch = (BoolCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchHelp1);
            if (helpSwitch == null)
            {
                helpSwitch = (BoolCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchHelp2);
            }

            if (helpSwitch.Found)
            {
                _helpSwitchFound = true;
            }

            // CloseOnDisconnect is independent of the action and only ever sets the flag, never
            // clears it.
            BoolCommandLineOption csOption = (BoolCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchCloseOnDisconnect);
            if (csOption != null)
            {
                if (csOption.Found)
                {
                    AutoOpenManager.CloseOnDisconnnect = true;
                }
            }

            // The datasource value must parse as a GUID; new Guid throws on bad text, which the
            // catch turns into a message and a false result.
            var dataSourceIDSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchDataSource);

            if (dataSourceIDSwitch != null)
            {
                if (dataSourceIDSwitch.Values.Length != 0)
                {
                    try
                    {
                        _dataSourceID = new Guid(dataSourceIDSwitch.Values[0]);

                        // The department is read only when a datasource value is present.
                        var departmentSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchDepartment);

                        if (departmentSwitch != null)
                        {
                            if (departmentSwitch.Values.Length != 0)
                            {
                                _department = departmentSwitch.Values[0];
                            }
                        }
                    }
                    catch
                    {
                        PrintMessage(MsgResources.ConsoleManagerInvalidDataSourceId);
                        return false;
                    }
                }
            }

            // The session value is split on commas with empty entries removed, so "a,,b" gives two
            // IDs; one bad GUID rejects the whole list.
            var sSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchSession);

            if (sSwitch != null)
            {
                if (sSwitch.Values.Length != 0)
                {
                    try
                    {
                        string values = StringUtils.NullToEmpty(sSwitch.Values[0]);

                        string[] separator = new string[] { Constants.CommaCharacter };
                        string[] connectionIDs = values.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                        var ids = new List<Guid>();
                        foreach (string guid in connectionIDs)
                        {
                            ids.Add(new Guid(guid));
                        }

                        _connectionIDs = ids.ToArray();
                    }
                    catch
                    {
                        PrintMessage(MsgResources.ConsoleManagerInvalidSessionIdSpecified);
                        return false;
                    }
                }
            }

            // Close is checked before the remaining switches, so it takes effect with whatever
            // datasource and session values were parsed above.
            BoolCommandLineOption cSwitch = (BoolCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchClose);

            if (cSwitch != null)
            {
                if (cSwitch.Found)
                {
                    _consoleAction = ConsoleAction.Close;
                    return true;
                }
            }

            // The tab page is read before the filter test so a Filter action gets it.
            var tabPageSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchTabPage);

            if (tabPageSwitch != null)
            {
                if (tabPageSwitch.Values.Length != 0)
                {
                    _tabPageText = tabPageSwitch.Values[0];
                }
            }

            // A filter value ends parsing here, so change password, register and template switches
            // given with it are ignored.
            var fSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchFilter);

            if (fSwitch != null)
            {
                if (fSwitch.Values.Length != 0)
                {
                    _filter = fSwitch.Values[0];
                    _consoleAction = ConsoleAction.Filter;
                    return true;
                }
            }

            // Host, port, user, domain, password and tab title are read before any later action is
            // chosen, so Open and Template both see them.
            var changePasswordSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchChangePassword);
            var ruSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchRegisterUser);
            var rsSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchRegisterSerial);
            var templateSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchTemplate);
            var hoSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchHost);
            var portSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchPort);
            var usernameSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchUsername);
            var domainSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchDomain);
            var passwordSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchPassword);

            if (hoSwitch != null && hoSwitch.Values.Length != 0)
            {
                _host = hoSwitch.Values[0];
            }

            if (portSwitch != null && portSwitch.Values.Length != 0)
            {
                _port = portSwitch.Values[0];
            }

            if (usernameSwitch != null && usernameSwitch.Values.Length != 0)
            {
                _username = usernameSwitch.Values[0];
            }

            if (domainSwitch != null && domainSwitch.Values.Length != 0)
            {
                _domain = domainSwitch.Values[0];
            }

            if (passwordSwitch != null && passwordSwitch.Values.Length != 0)
            {
                _password = passwordSwitch.Values[0];
            }

            var tabTitleSwitch = (ValueCommandLineOption)CommandLineManager.GetCommandLineOptionBySwitch(SwitchTabTitle);

            if (tabTitleSwitch != null && tabTitleSwitch.Values.Length != 0)
            {
                _tabTitle = tabTitleSwitch.Values[0];
            }

            // A new password selects ChangePassword ahead of registration and template switches.
            if (changePasswordSwitch != null)
            {
                if (changePasswordSwitch.Values.Length != 0)
                {
                    _changePasswordNewPassword = changePasswordSwitch.Values[0];
                    _consoleAction = ConsoleAction.ChangePassword;
                    return true;
                }
            }

            // Either registration switch selects Register, and then both must carry a value; for
            // example, a serial with no user name fails with the name message.
            if ((rsSwitch != null && rsSwitch.Values.Length != 0) || (ruSwitch != null && ruSwitch.Values.Length != 0))
            {
                _consoleAction = ConsoleAction.Register;

                if (ruSwitch == null ||
                    ruSwitch.Values.Length == 0)
                {
                    PrintMessage(MsgResources.ConsoleManagerTheNewRegistrationNameMustBeSpecified);
                    return false;
                }

                if (rsSwitch == null ||
                    rsSwitch.Values.Length == 0)
                {
                    PrintMessage(MsgResources.ConsoleManagerTheNewRegistrationSerialNumberMustBeSpecified);
                    return false;
                }

                // Leading quote characters are trimmed before RemoveQuotes, so a value starting
                // with one or more quotes still loses them.
                string userValue = ruSwitch.Values[0];
                _registrationUsername = StringUtils.RemoveQuotes(userValue.TrimStart(Constants.QuoteChar)); // remove any leading quote chars
                string serialValue = rsSwitch.Values[0];
                _registrationSerial = StringUtils.RemoveQuotes(serialValue.TrimStart(Constants.QuoteChar)); // remove any leading quote chars
                return true;
            }

            // Without a template value the default action is Open.
            if (templateSwitch == null || templateSwitch.Values.Length == 0)
            {
                _consoleAction = ConsoleAction.Open;
                return true;
            }

            // A template needs a host value, so OpenTemplate's own host test only repeats this
            // check.
            if (hoSwitch == null ||
                hoSwitch.Values.Length == 0)
            {
                PrintMessage(MsgResources.ConsoleManagerTheHostNameMustBeSpecified);
                return false;
            }

            _templateName = templateSwitch.Values[0];
            _consoleAction = ConsoleAction.Template;

            return true;
        }

        /// <summary>
        /// Opens a file passed as the only argument by its extension, compared in upper case so
        /// ".rdm" matches too; embedded results are staged for AutoOpenManager and return null.
        /// </summary>
        private static int? ProcessFile(string filename)
        {
            string extension = StringUtils.NullToEmpty(Path.GetExtension(filename)).ToUpper();

            switch (extension)
            {
                case ".RDM":
                case ".RDM_":
                case ".RDMS":
                    {
                        string content = FileUtils.ReadAllText(filename);

                        // Content that is not XML is treated as an encrypted file and rejected
                        // with a message box.
                        if (SerializationUtils.IsXml(content) == false)
                        {
                            UIService.ShowErrorMessage(MsgResources.UnableToOpenEncryptedFile, false);
                            return Failure;
                        }

                        // The file is expected to hold a serialized Connection array.
                        Connection[] connections = (Connection[])SerializationManager.LoadObjectFromString(content, typeof(Connection[]), false, null);

                        // A ".RDM_" file is deleted once read, and any error from the delete is
                        // ignored.
                        if (extension == ".RDM_")
                        {
                            try
                            {
                                File.Delete(filename);
                            }
                            catch { }
                        }

                        // An empty array yields -1; otherwise one connection is chosen, and for an
                        // embedded one the whole array goes along as linked connections.
                        if (connections.Length > 0)
                        {
                            var connection = GetConnectionToOpen(connections);
                            if (connection.OpenEmbedded)
                            {
                                AutoOpenManager.Connection = connection;
                                AutoOpenManager.LinkedConnections = connections;
                                AutoOpenManager.Action = ProtocolHandlerAction.OpenConnection;

                                return null;
                            }

                            ConnectionManager.OpenConnection(connection, OpenConnectionMode.NewSessionOrEmbedded);
                            return Success;
                        }

                        return Failure;
                    }
                // A .RDP file is imported into a new remote desktop connection set to embedded
                // display, which is staged for AutoOpenManager on success.
                case ".RDP":
                    {
                        Connection connection = ConnectionManager.CreateConnectionInstance(ConnectionType.RemoteDesktop, false);
                        connection.DisplayMode = ConnectionDisplayMode.Embedded;
                        if (ImportExportManager.ImportFromRDPFile(connection, filename))
                        {
                            AutoOpenManager.Connection = connection;
                            return null;
                        }

                        break;
                    }
            }

            // Reached for any other extension and for a .RDP file that fails to import: the
            // application is shut down, an exception from that is logged and shown in a message
            // box, and the method returns 0.
            try
            {
                Daldevel.RemoteDesktopManager.Services.Application.Shutdown();
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                UIService.ShowErrorMessage(MsgResources.ConsoleManagerTheApplicationIsUnableToExecuteTheAutoUpdate, false);
            }
            Daldevel.RemoteDesktopManager.Services.Application.Shutdown();
            return Success;
        }

        /// <summary>
        /// Help counts as a failed run, so the caller gets -1 after the text is printed.
        /// </summary>
        private static int PrintHelp()
        {
            PrintMessage(_helpMessage);
            return Failure;
        }

        /// <summary>
        /// Each message is written to the debug log as well as to the console.
        /// </summary>
        private static void PrintMessage(string message, bool writeLine = true)
        {
            LogManager.LogDebug(message);
            System.Console.WriteLine(message);
        }
    }
}
