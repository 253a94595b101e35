/*
 * Answers questions about a connection's kind, host, URL and browser-extension metadata by
 * forwarding each call to the static ConnectionDefinitionManager, and keeps no state of its own.
 * Each type check takes a connection plus a template flag and returns the manager's verdict
 * unchanged, so callers can test one connection against several kinds in turn.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ConnectionDefinitionService : IConnectionDefinitionService
    {
        public string ServiceName => nameof(ConnectionDefinitionService);
        /// <summary>
        /// Read from the manager on every access, not cached here.
        /// </summary>
        public Guid DefaultRepositoryID => ConnectionDefinitionManager.DefaultRepositoryID;

        public BrowserExtensionMetaData GetBrowserExtensionMetaData(Connection connection)
        {
            return ConnectionDefinitionManager.GetBrowserExtensionMetaData(connection);
        }

        public string GetHost(Connection connection)
        {
            return ConnectionDefinitionManager.GetHost(connection);
        }

        public string GetUrl(Connection connection)
        {
            return ConnectionDefinitionManager.GetUrl(connection);
        }

        /// <summary>
        /// The template flag is forwarded as given in each check, and what it changes is decided by
        /// the manager.
        /// </summary>
        public bool IsContactType(Connection connection, bool checkForTemplate)
        {
            return ConnectionDefinitionManager.IsContactType(connection, checkForTemplate);
        }

        public bool IsCredentialType(Connection connection, bool checkForTemplate)
        {
            return ConnectionDefinitionManager.IsCredentialType(connection, checkForTemplate);
        }

        public bool IsDataEntryType(Connection connection, bool checkForTemplate)
        {
            return ConnectionDefinitionManager.IsDataEntryType(connection, checkForTemplate);
        }

        public bool IsDocumentType(Connection connection, bool checkForTemplaye)
        {
            return ConnectionDefinitionManager.IsDocumentType(connection, checkForTemplaye);
        }

        /// <summary>
        /// Only this check gives the template flag a default of false, so callers may omit it here
        /// but must pass it to every other type check.
        /// </summary>
        public bool IsGroupType(Connection connection, bool checkForTemplate = false)
        {
            return ConnectionDefinitionManager.IsGroupType(connection, checkForTemplate);
        }

        public bool IsSessionScriptToolType(Connection connection, bool checkForTemplate)
        {
            return ConnectionDefinitionManager.IsSessionScriptToolType(connection, checkForTemplate);
        }

        public bool IsSessionType(Connection connection, bool checkForTemplate)
        {
            return ConnectionDefinitionManager.IsSessionType(connection, checkForTemplate);
        }
    }
}
