/*
 * Builds a one-off connection from quick-connect parameters, opens it, and records the host and
 * port in a most-recent-first history kept in the option extensions. QuickConnect maps the
 * quick-connect type to a connection type, or else falls back to the parameter's own connection or
 * a template. It then copies host, name, credentials, gateway, port and tab title onto that
 * connection before opening it. Only after the open call does it pass the same parameter to Add,
 * which updates and saves the history list.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Services.Managers
{
    public static class QuickConnectManager
    {
        /// <summary>
        /// Moves the entry to the front by removing any existing equal string first, so a repeated
        /// host never appears twice.
        /// </summary>
        public static void Add(QuickConnectParameter parameter)
        {
            string hostItem = parameter.HostName + ":" + parameter.Port;
            string item = hostItem;
            if (string.IsNullOrEmpty(StringUtils.NullToEmpty(item).Trim()))
            {
                return;
            }

            // A maximum below one turns the history off entirely, and nothing is saved.
            if (OptionManager.Options.QuickConnectMaxItem < 1)
            {
                return;
            }

            OptionManager.OptionExtension.QuickConnect.Remove(item);
            OptionManager.OptionExtension.QuickConnect.Insert(0, item);

            // The list may hold five times the configured maximum; for example a maximum of 4
            // keeps 20 entries, dropping the oldest from the end.
            while (OptionManager.OptionExtension.QuickConnect.Count > OptionManager.Options.QuickConnectMaxItem * 5)
            {
                OptionManager.OptionExtension.QuickConnect.RemoveAt(OptionManager.OptionExtension.QuickConnect.Count - 1);
            }

            OptionManager.SaveOptionExtension();
        }

        public static bool QuickConnect(QuickConnectParameter parameter)
        {
            if (parameter == null)
            {
                return false;
            }

            // The requested open mode is used for the built-in types but is replaced with Normal
            // when a template or supplied connection is used.
            OpenConnectionMode mode = parameter.ConnectionMode;
            string qcType = parameter.QuickConnectType;
            Connection connection;
            if (qcType == QuickConnectType.RDP)
            {
                connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.RDPConfigured, true);
            }
            else if (qcType == QuickConnectType.VNC)
            {
                connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.VNC, true);
            }
            else if (qcType == QuickConnectType.SSH)
            {
                connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.SSHShell, true);
            }
            else if (qcType == QuickConnectType.TelnetRaw)
            {
                connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.TelnetRaw, true);
            }
            else if (qcType == QuickConnectType.HttpHttps)
            {
                connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.WebBrowser, true);
                if (!parameter.HostName.ToUpper().StartsWith("HTTP:") && !parameter.HostName.ToUpper().StartsWith("HTTPS:"))
                {
                    parameter.HostName = "http://" + parameter.HostName;
                }
            }
            else if (qcType == QuickConnectType.ARD)
            {
                connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.ARD, true);
            }
            else
            {
                // A connection already on the parameter takes precedence over creating one from
                // the template named by the type.
                connection = parameter.Connection ?? TemplateManager.CreateFromTemplate(qcType, true);
                mode = OpenConnectionMode.Normal;
            }

            if (connection == null)
            {
                UIService.ShowErrorMessage(MsgResources.UnableToFindTheSelectedTemplate, false);
                return false;
            }

            // A host containing "%" is left as is, and so is a web browser connection whose URL
            // contains "%". Only otherwise is the typed host copied into HostWithPort.
            if (!StringUtils.NullToEmpty(connection.HostWithPort).Contains("%"))
            {
                if (connection.ConnectionType != ConnectionType.WebBrowser ||
                    !StringUtils.NullToEmpty(connection.WebBrowserUrl).Contains("%"))
                {
                    connection.HostWithPort = parameter.HostName;
                }
            }

            // Set in every case, so the typed host stays on the connection even when HostWithPort
            // was left untouched.
            connection.QuickConnectValue = parameter.HostName;

            if (!string.IsNullOrEmpty(OptionManager.Options.QuickConnectPrefix))
            {
                connection.Name = OptionManager.Options.QuickConnectPrefix + parameter.HostName;
            }
            else
            {
                connection.Name = parameter.HostName;
            }

            // A credential ID takes precedence: the domain, user name and password on the
            // parameter are ignored when one is given.
            if (!string.IsNullOrEmpty(parameter.CredentialID))
            {
                connection.CredentialConnectionID = parameter.CredentialID;

                if (!string.IsNullOrEmpty(parameter.DynamicCredentialID))
                {
                    connection.CredentialDynamicValue = parameter.DynamicCredentialID;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(parameter.Domain))
                {
                    connection.HostDomain = parameter.Domain;
                }

                if (!string.IsNullOrEmpty(parameter.UserName))
                {
                    connection.HostUserName = parameter.UserName;
                }

                if (!StringUtils.IsNullOrEmpty(parameter.Password))
                {
                    // The secure string is converted to a plain string because HostPassword is set
                    // as a string.
                    connection.HostPassword = StringUtils.FromSecureString(parameter.Password);
                }
            }

            if (!string.IsNullOrEmpty(parameter.RDGateway))
            {
                // The gateway profile usage and the gateway usage are both set to Custom so that
                // the given hostname applies.
                connection.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.Custom;
                connection.RDP.GatewayHostname = parameter.RDGateway;
                connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.Custom;
            }

            // A port of zero or below keeps the connection's existing port.
            if (parameter.Port > 0)
            {
                connection.HostPort = parameter.Port;
            }

            if (!string.IsNullOrEmpty(parameter.TabTitle))
            {
                connection.TabTitle = parameter.TabTitle;
            }

            ConnectionManager.OpenConnection(connection, mode);

            // History is written only after an open is attempted; earlier failures return false
            // and leave the history unchanged.
            Add(parameter);
            return true;
        }
    }
}
