/*
 * Keeps one registry of data-entry type descriptors for the whole process, and maps data-entry
 * connections to open actions, credential values and connection log entries. The static
 * constructor fills the registry with the built-in descriptors before any member runs, and
 * RegisterAddOn appends more later, so Find, IsSupported and GetEnabledClipboardCustomAction see
 * built-ins first and add-ons in the order they were registered. GetDefaultAction turns a
 * connection's configured default action into an open mode and asks GetDataEntryDisplayMode
 * whether URL-based actions should open externally. The Host getters pass through to
 * ConnectionBusinessHelper. Each Touch method writes at most one log entry through LogManager and
 * does nothing for a null connection.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DataEntryConnectionTypeManager
    {
        /// <summary>
        /// Every lookup reads this list. Its order decides which descriptor Find returns and the
        /// order of the actions that GetEnabledClipboardCustomAction returns. Nothing here removes
        /// entries; only the built-in registration and RegisterAddOn add them.
        /// </summary>
        private static readonly List<DataEntryConnectionTypeDescriptor> dataEntryConnectionTypeDescriptors;

        /// <summary>
        /// Runs once, before the first use of any member, so the built-in descriptors are always in
        /// the list before an add-on can be appended.
        /// </summary>
        static DataEntryConnectionTypeManager()
        {
            dataEntryConnectionTypeDescriptors = new List<DataEntryConnectionTypeDescriptor>();

            RegisterBuildInDataEntryConnectionType();
        }

        /// <summary>
        /// ToArray builds a new array on each call, so callers cannot change the registry through
        /// it, and an array taken earlier does not show descriptors registered after it.
        /// </summary>
        public static DataEntryConnectionTypeDescriptor[] Descriptors => dataEntryConnectionTypeDescriptors.ToArray();

        /// <summary>
        /// The new connection carries exactly one type entry with an empty subtype, so Find and
        /// IsSupported will look it up with subtype "".
        /// </summary>
        public static Connection CreateConnection(DataEntryConnectionType connectionType)
        {
            var connection = ConnectionManager.CreateConnectionInstance(ConnectionType.DataEntry);
            connection.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo(connectionType, string.Empty));
            return connection;
        }

        public static DataEntryConnectionTypeDescriptor Find(DataEntryConnectionType connectionType, string connectionSubType)
        {
            // A null subtype is treated as empty, so the ToUpper call below is never made on null
            // input and a missing subtype matches descriptors whose SubType is "".
            connectionSubType = connectionSubType ?? string.Empty;

            foreach (var descriptor in dataEntryConnectionTypeDescriptors)
            {
                // Letter case is ignored by upper-casing both sides, so "Abc" and "ABC" match. The
                // first match in list order wins, which means a built-in descriptor hides any
                // add-on registered later with the same type and subtype.
                if (descriptor.ConnectionType == connectionType && descriptor.SubType.ToUpper() == connectionSubType.ToUpper())
                {
                    return descriptor;
                }
            }

            return null;
        }

        /// <summary>
        /// Only a Default input can yield the user's option value. Trace: Default, with the option
        /// set to some mode M other than Default, returns M. Default, with the option also Default,
        /// returns External.
        /// </summary>
        public static ConnectionDisplayMode GetDataEntryDisplayMode(ConnectionDisplayMode displayMode)
        {
            if (displayMode == ConnectionDisplayMode.Default)
            {
                var defaultDataEntryDisplayMode = OptionManager.Options.DefaultDataEntryDisplayMode;

                // validate the DataEntryDisplayMode, because it can be saved as default
                if (defaultDataEntryDisplayMode == ConnectionDisplayMode.Default)
                {
                    // The option may itself have been saved as Default, so this fallback keeps the
                    // method from ever returning Default.
                    return ConnectionDisplayMode.External;
                }

                return defaultDataEntryDisplayMode;
            }

            // Any explicit mode passed in resolves to External, not to itself.
            return ConnectionDisplayMode.External;
        }

        /// <summary>
        /// Resolves what opening a data entry should do. A null connection falls back to showing
        /// its information instead of throwing.
        /// </summary>
        public static OpenConnectionMode GetDefaultAction(Connection connection)
        {
            if (connection == null)
            {
                return OpenConnectionMode.ConnectionInformation;
            }

            switch (connection.DataEntry.DefaultAction)
            {
                // URL login applies only when the entry has the Web type and a non-empty main URL,
                // and the display mode resolves to External. For example, a Web entry with an
                // empty UrlMain gets ConnectionInformation.
                case DataEntryAction.CopyUrlLoginPassword:
                    var isWebAccount = connection.DataEntry.HasType(DataEntryConnectionType.Web);

                    if (isWebAccount && !string.IsNullOrEmpty(connection.DataEntry.UrlMain))
                    {
                        if (GetDataEntryDisplayMode(connection.DisplayMode) == ConnectionDisplayMode.External)
                        {
                            return OpenConnectionMode.WebLogin;
                        }

                        return OpenConnectionMode.ConnectionInformation;
                    }

                    return OpenConnectionMode.ConnectionInformation;

                // Unlike the case above, this does not check the Web type or the URL. Only the
                // resolved display mode decides.
                case DataEntryAction.OpenUrl:
                    if (GetDataEntryDisplayMode(connection.DisplayMode) == ConnectionDisplayMode.External)
                    {
                        return OpenConnectionMode.WebLogin;
                    }
                    return OpenConnectionMode.ConnectionInformation;

                // This action always gives WebLogin, whatever the display mode.
                case DataEntryAction.CopyLoginPassword:   return OpenConnectionMode.WebLogin;
                case DataEntryAction.CopyURL:             return OpenConnectionMode.CopyUrl;
                case DataEntryAction.CopyPassword:        return OpenConnectionMode.CopyPassword;
                case DataEntryAction.CopyUserName:        return OpenConnectionMode.CopyUserName;
                case DataEntryAction.CopyLoginDomainPassword: return OpenConnectionMode.CopyLoginDomainPassword;
                // Any unlisted action, including ones added to the enum later, shows the
                // connection information.
                default:
                    return OpenConnectionMode.ConnectionInformation;
            }
        }

        /// <summary>
        /// Checks every clipboard action of every registered descriptor against the connection. The
        /// result keeps registration order, then array order within each descriptor. There is no
        /// de-duplication, so an action object held by two descriptors can appear twice. No
        /// descriptors, or none enabled, gives an empty array.
        /// </summary>
        public static ConnectionCustomAction[] GetEnabledClipboardCustomAction(Connection connection)
        {
            var actions = new List<ConnectionCustomAction>();

            foreach (var dataEntryConnectionTypeDescriptor in dataEntryConnectionTypeDescriptors)
            {
                var clipboardCustomActions = dataEntryConnectionTypeDescriptor.ClipboardCustomActions;

                for (int i = 0; i < clipboardCustomActions.Length; i = i + 1)
                {
                    var customAction = clipboardCustomActions[i];

                    if (customAction.IsEnabled(connection))
                    {
                        actions.Add(customAction);
                    }
                }
            }

            return actions.ToArray();
        }

        public static string GetHost(Connection connection)
        {
            return ConnectionBusinessHelper.GetDataEntryHost(connection);
        }

        public static string GetHostDomain(Connection connection)
        {
            return ConnectionBusinessHelper.GetDataEntryHostDomain(connection);
        }

        public static string GetHostPassword(Connection connection)
        {
            return ConnectionBusinessHelper.GetDataEntryHostPassword(connection);
        }

        /// <summary>
        /// Returns 0 without reading the connection. Because of that, GetHostWithPort below returns
        /// the bare host with no port appended.
        /// </summary>
        public static int GetHostPort(Connection connection)
        {
            return 0;
        }

        public static string GetHostUserName(Connection connection)
        {
            return ConnectionBusinessHelper.GetDataEntryHostUserName(connection);
        }

        public static string GetHostWithPort(Connection connection)
        {
            return GetHost(connection);
        }

        /// <summary>
        /// Plain concatenation, e.g. type Web with subtype "" gives "DataEntryWeb". A null subtype
        /// concatenates as empty, so it gives the same ID.
        /// </summary>
        public static string GetTypeID(DataEntryConnectionType connectionType, string connectionSubType)
        {
            return "DataEntry" + connectionType.ToString() + connectionSubType;
        }

        public static bool HasType(Connection connection, DataEntryConnectionType dataEntryConnectionType)
        {
            // Null or non-DataEntry connections return false before connection.DataEntry is read.
            if (connection == null) { return false; }

            if (connection.ConnectionType != ConnectionType.DataEntry)
            {
                return false;
            }

            return connection.DataEntry.HasType(dataEntryConnectionType);
        }

        /// <summary>
        /// Every type entry on the connection must resolve to a supported descriptor. A connection
        /// with no type entries returns true, and the first unsupported entry stops the loop.
        /// </summary>
        public static bool IsSupported(DataEntryConnection connection)
        {
            foreach (var item in connection.ConnectionTypes)
            {
                if (!IsSupported(item.DataEntryConnectionType, item.SubConnectionType))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A type and subtype pair with no registered descriptor counts as unsupported. Otherwise
        /// SupportManager decides for the descriptor that Find returns.
        /// </summary>
        public static bool IsSupported(DataEntryConnectionType type, string subType)
        {
            var descriptor = DataEntryConnectionTypeManager.Find(type, subType);
            if (descriptor != null)
            {
                return SupportManager.IsSupported(descriptor);
            }
            return false;
        }

        /// <summary>
        /// Add-ons with a null reference or an empty AddOnID are silently skipped. Nothing prevents
        /// registering the same add-on twice, and Find would then return the first copy.
        /// </summary>
        public static void RegisterAddOn(IDataEntryAddOn dataEntryAddOn, bool isAddOn)
        {
            if (dataEntryAddOn == null || dataEntryAddOn.AddOnID == Guid.Empty)
            {
                return;
            }

            var descriptor = new DataEntryAddOnConnectionTypeDescriptor(dataEntryAddOn);

            // Appended after the built-ins, so an add-on cannot replace a built-in type that has
            // the same type and subtype.
            dataEntryConnectionTypeDescriptors.Add(descriptor);

            // Setting the flag after Add still reaches the stored entry, because the list holds a
            // reference to this same descriptor object.
            descriptor.IsAddOn = isAddOn;
        }

        public static void SuppliedLoginCredentials(Connection connection, string prompt)
        {
            if (connection == null)
            {
                return;
            }

            // The prompt string is logged directly as the comment, and the entry is a View rather
            // than a Copy.
            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_SuppliedUsernamePasswordToWebLogin, prompt, ConnectionLogMessage.View);
        }

        /// <summary>
        /// The comment comes from the prompt when one is given, and otherwise it is null. The same
        /// pattern repeats in the Touch methods below that take an OpenSessionComment.
        /// </summary>
        public static void TouchCopyConnectionString(Connection connection, OpenSessionComment prompt)
        {
            if (connection == null)
            {
                return;
            }

            string comment = null;

            if (prompt != null)
            {
                comment = prompt.Comment;
            }

            LogManager.LogConnectionViewed(connection, BusinessResources.ConnectionLogMessage_ConnectionStringViewed, comment, ConnectionLogMessage.Copy);
        }

        public static void TouchCopyCustomData(Connection connection, string customDataLabel)
        {
            if (connection == null)
            {
                return;
            }

            // The label is inserted into the resource format string, e.g. label "PIN" fills the
            // placeholder. No comment is attached.
            LogManager.LogConnectionViewed(connection, string.Format(BusinessResources.LogMessage_CopiedXToClipboard, customDataLabel), null, ConnectionLogMessage.Copy);
        }

        public static void TouchCopyDomain(Connection connection, OpenSessionComment prompt, string description)
        {
            if (connection == null)
            {
                return;
            }

            string comment = null;

            if (prompt != null)
            {
                comment = prompt.Comment;
            }

            // A non-empty description is appended in parentheses. For example, description "work"
            // logs the domain message followed by " (work)". Null or empty adds nothing.
            var log = BusinessResources.LogMessage_CopiedDomainToClipboard;

            if (!string.IsNullOrEmpty(description))
            {
                log += string.Format(" ({0})", description);
            }

            LogManager.LogConnectionViewed(connection, log, comment, ConnectionLogMessage.Copy);
        }

        /// <summary>
        /// Builds the message in the same way as TouchCopyDomain but logs it as View rather than
        /// Copy, matching the other password events.
        /// </summary>
        public static void TouchCopyPassword(Connection connection, OpenSessionComment prompt, string description)
        {
            if (connection == null)
            {
                return;
            }

            var log = BusinessResources.LogMessage_CopiedPasswordToClipboard;

            if (!string.IsNullOrEmpty(description))
            {
                log += string.Format(" ({0})", description);
            }

            string comment = null;

            if (prompt != null)
            {
                comment = prompt.Comment;
            }

            LogManager.LogConnectionViewed(connection, log, comment, ConnectionLogMessage.View);
        }

        public static void TouchCopySerial(Connection connection, OpenSessionComment prompt)
        {
            if (connection == null)
            {
                return;
            }

            string comment = null;

            if (prompt != null)
            {
                comment = prompt.Comment;
            }

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_CopiedSerialToClipboard, comment, ConnectionLogMessage.Copy);
        }

        /// <summary>
        /// Same message building as TouchCopyDomain. The entry is logged as a Copy.
        /// </summary>
        public static void TouchCopyUserName(Connection connection, OpenSessionComment prompt, string description)
        {
            if (connection == null)
            {
                return;
            }

            var log = BusinessResources.LogMessage_CopiedUsernameToClipboard;

            if (!string.IsNullOrEmpty(description))
            {
                log += string.Format(" ({0})", description);
            }

            string comment = null;

            if (prompt != null)
            {
                comment = prompt.Comment;
            }

            LogManager.LogConnectionViewed(connection, log, comment, ConnectionLogMessage.Copy);
        }

        /// <summary>
        /// The entry is written on the credential's log, not on the connection's, and names the
        /// connection and the localized destination. When both are the same entry (equal ID),
        /// nothing is logged. Only connection is checked for null before credential.ID is read.
        /// </summary>
        public static void TouchCredentialUsed(Connection credential, Connection connection, CredentialRepositoryDestination destination)
        {
            if (connection == null)
            {
                return;
            }

            if (credential.ID != connection.ID)
            {
               LogManager.LogConnectionInformation(credential, string.Format(BusinessResources.LogMessage_UsedByConnectionXDestinationY, connection.Name, LocalizationManager.GetEnumText<CredentialRepositoryDestination>(destination)), true);   
            }
        }

        public static void TouchExecuteTypingMacro(Connection connection, OpenSessionComment prompt)
        {
            if (connection == null)
            {
                return;
            }

            string comment = null;

            if (prompt != null)
            {
                comment = prompt.Comment;
            }

            LogManager.LogConnectionViewed(connection, BusinessResources.ConnectionLogMessage_TypingMacroExecuted, comment, ConnectionLogMessage.TypingMacro);
        }

        public static void TouchLoginCredentials(Connection connection, OpenSessionComment prompt)
        {
            if (connection == null)
            {
                return;
            }

            string comment = null;

            if (prompt != null)
            {
                comment = prompt.Comment;
            }

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_UsedUsernamePasswordForLogin, comment, ConnectionLogMessage.Copy);
        }

        /// <summary>
        /// The three RDMGet methods take no prompt and log with a null comment. Domain and user
        /// name reads are logged as Copy, and password reads as View.
        /// </summary>
        public static void TouchRDMGetDomain(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_DomainWasReadInPowerShell, null, ConnectionLogMessage.Copy);
        }

        public static void TouchRDMGetPassword(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_PasswordWasReadInPowerShell, null, ConnectionLogMessage.View);
        }

        public static void TouchRDMGetUserName(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_UsernameWasReadInPowerShell, null, ConnectionLogMessage.Copy);
        }

        /// <summary>
        /// The prompt is optional. Without it, the view is logged with a null comment.
        /// </summary>
        public static void TouchViewPassword(Connection connection, OpenSessionComment prompt = null)
        {
            if (connection == null)
            {
                return;
            }

            string comment = null;

            if (prompt != null)
            {
                comment = prompt.Comment;
            }

            LogManager.LogConnectionViewed(connection, BusinessResources.ConnectionLogMessage_PasswordViewed, comment, ConnectionLogMessage.View);
        }

        public static void TouchWebLoginCredentials(Connection connection, OpenSessionComment prompt)
        {
            if (connection == null)
            {
                return;
            }

            string comment = null;

            if (prompt != null)
            {
                comment = prompt.Comment;
            }

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_UsedUsernamePasswordInWebLogin, comment, ConnectionLogMessage.Copy);
        }

        /// <summary>
        /// Registration order here is the order Find searches and the order in which clipboard
        /// actions are collected.
        /// </summary>
        private static void RegisterBuildInDataEntryConnectionType()
        {
            dataEntryConnectionTypeDescriptors.Add(new DataEntryAlarmConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntryCreditCardConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntryCredentialConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntryOtherConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntryBankConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntryCryptoColdStorageConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntryEmailAccountConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntryPassportConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntrySafeDepositConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntrySecureNoteConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntryWebConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntrySoftwareConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntryWalletConnectionTypeDescriptor());
            dataEntryConnectionTypeDescriptors.Add(new DataEntryWifiConnectionTypeDescriptor());
        }
    }
}
