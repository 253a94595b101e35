/*
 * Imports and exports connections and data sources as IImportExportService by forwarding to the
 * static ImportExportManager, keeping no state between calls. Most exports write to a file name
 * the caller gives, in CSV, HTML, XML, RDM or RDP form, some with a password or master key. The
 * imports take an RDM file name or a Connection array plus a target group and return an
 * ImportResult. A few members fix manager arguments the interface does not expose. AddXmlNode and
 * GetXmlNode are small XML helpers.
 */
using System.Text;
using System.Security;
using System.Collections.Generic;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The ImportExportService is responsible to managed the import/export done
    /// </summary>
    public class ImportExportService : IImportExportService
    {
		#region IService Members

		public string ServiceName
		{
			get
			{
				return nameof(ImportExportService);
			}
		}

		#endregion

		#region IImportExportService Members
		
		/// <summary>
		/// Works on the caller's StringBuilder and returns nothing, whereas GetXmlNode below
		/// returns its text.
		/// </summary>
		public void AddXmlNode(StringBuilder xml, string name, string value, bool ignoreIfEmpty = false)
		{
			ImportExportManager.AddXmlNode(xml, name, value, ignoreIfEmpty);
		}

		public string ExistList(string computer, string ip)
		{
			return ImportExportManager.ExistList(computer, ip);
		}
		
		public void ExportConnectionToCsvFile(IEnumerable<Connection> connections, string fileName, string password)
		{
			ImportExportManager.ExportConnectionToCsvFile(connections, fileName, password);
		}

		public void ExportConnectionToHtmlFile(Connection[] connections, string fileName, string password)
		{
			// Always passes false as the manager's fourth argument, which callers of this service
			// cannot change.
			ImportExportManager.ExportConnectionToHtmlFile(connections, fileName, password, false);
		}

		
		public void ExportConnectionToXmlFile(Connection[] connections, string fileName, string password)
		{
			ImportExportManager.ExportConnectionToXmlFile(connections, fileName, password);
		}

		public void ExportDataSource(string fileName, BaseConnectionDataSource dataSource)
		{
			ImportExportManager.ExportDataSource(fileName, dataSource);
		}

		public void ExportToCsvFile(string fileName, Connection[] connections, bool includeDetails)
		{
			ImportExportManager.ExportToCsvFile(fileName, connections, includeDetails);
		}

		/// <summary>
		/// masterKey is a SecureString defaulting to null and removeAllGroups defaults to false.
		/// All seven arguments reach the manager in the same order, with the parameter name
		/// inludeRelated kept as it stands.
		/// </summary>
		public void ExportToRDMFile(string fileName, Connection[] connections, bool includeCredentials, bool logExport, bool inludeRelated, SecureString masterKey = null, bool removeAllGroups = false)
		{
			ImportExportManager.ExportToRDMFile(fileName, connections, includeCredentials, logExport, inludeRelated, masterKey, removeAllGroups);
		}

		public void ExportToRDPFile(Connection connection, string fileName, OpenConnectionMode openConnectionMode)
		{
			ImportExportManager.ExportToRDPFile(connection, fileName, openConnectionMode);
		}

		public string GetXmlNode(string name, string value)
		{
			return ImportExportManager.GetXmlNode(name, value);
		}

		public BaseConnectionDataSource[] ImportDataSource(string fileName)
		{
			return ImportExportManager.ImportDataSource(fileName);
		}

		/// <summary>
		/// One overload takes a file name. The other, below, takes connections already in memory
		/// and adds callBeforeImportFromFile, which defaults to true.
		/// </summary>
		public ImportResult ImportFromRDMFile(string currentGroup, string fileName, ImportParameter parameters = null)
		{
            return ImportExportManager.ImportFromRDMFile(currentGroup, fileName, parameters);
        }

		public ImportResult ImportFromRDMFile(string currentGroup, Connection[] connections, bool callBeforeImportFromFile = true, ImportParameter parameters = null)
		{
            return ImportExportManager.ImportFromRDMFile(currentGroup, connections, callBeforeImportFromFile, parameters);
        }

		public void ImportOrLinkFiles(IEnumerable<string> fileNames, bool silent, string currentGroup)
        {
			// Sends fileNames, currentGroup and null to the manager. The manager takes
			// currentGroup second, in a different order from this method's parameters.
			ImportExportManager.ImportOrLinkFiles(fileNames, currentGroup, null);
		}

		public Connection[] ReadConnectionsFromRDMFile(string fileName)
		{
			return ImportExportManager.ReadConnectionsFromRDMFile(fileName);
		}

		/// <summary>
		/// Returns a string instead of taking a file name, unlike ExportToRDPFile above.
		/// </summary>
		public string WriteToRDP(Connection connection, OpenConnectionMode openConnectionMode)
		{
			return ImportExportManager.WriteToRDP(connection, openConnectionMode);
		}

		#endregion
	}
}
