/*
 * Builds diagnostic text and lists from application state: boolean policy flags read by
 * reflection, connections ranked by serialized size, repositories, and a data-source analysis
 * passed through from the current data source. Each private summary builder returns plain text.
 * The connection and repository builders return an empty string when their source array is null.
 * GetPolicySummary reuses GetPolicyItems, so both show the same flags.
 */
using Daldevel.RemoteDesktopManager.Helpers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
	[SuppressMessage(
		"ReSharper",
		"LocalizableElement"
	)]
	public static partial class DiagnosticManager
	{
		/// <summary>
		/// Reads each public instance property of PolicyInformation from the live
		/// PolicyManager.Policy object. The attribute's description, when present, becomes the
		/// display name.
		/// </summary>
		public static SortableBindingList<PolicyItem> GetPolicyItems()
		{
			var sortableBindingList = new SortableBindingList<PolicyItem>();
			foreach (var property in typeof(PolicyInformation).GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				// Only bool properties are kept, which is why the later cast to bool holds.
				if (property.PropertyType != typeof(bool))
				{
					continue;
				}

				var customAttribute = property.GetCustomAttribute<PolicyDefinitionAttribute>();
				var policyItem = new PolicyItem(property.Name, (bool) property.GetValue(PolicyManager.Policy));
				if (customAttribute != null)
				{
					policyItem.NameFormatted = customAttribute.Description;
				}
				sortableBindingList.Add(policyItem);
			}

			return sortableBindingList;
		}

		private static string GetConnectionSummary()
		{
			var items = new List<(Guid, string, string, int, bool, int, bool)>();

			var sb = new StringBuilder();
			sb.AppendFormat("Id - Path - Name - Size - Image - Entries - Document{0}", Environment.NewLine);

			Connection[] connections = ConnectionManager.Connections;
			if (connections == null)
			{
				return string.Empty;
			}

			foreach (var connection in connections)
			{
				var item = (
					connection.ID,
					connection.Group,
					connection.Name,
					SerializationManager.SaveObjectToString(connection).Length * 2,
					connection.HasImage,
					connection.Children.Length,
					!string.IsNullOrEmpty(connection.DescriptionRtf) || connection.ConnectionType == ConnectionType.DataEntry && connection.DataEntry.HasType(DataEntryConnectionType.Contact) && connection.DataEntry.SecureNoteType == SecureNoteType.Standard && !string.IsNullOrEmpty(connection.DataEntry.SecureNoteRtf));
				items.Add(item);
			}

			// Largest connections come first, so the 1000-row cap below drops the smallest ones.
			items = items.OrderByDescending(c => c.Item4).ToList();

			for (var index = 0; index < items.Count; index++)
			{
				if (index >= 1000)
				{
					break;
				}

				var connectionInfo = items[index];
				sb.AppendFormat("{0} - {1} - {2} - {3} - {4} - {5}{6}",
					connectionInfo.Item2,
					connectionInfo.Item3,
					FileUtils.GetDisplayFileSize(connectionInfo.Item4).Trim('-'),
					connectionInfo.Item6,
					connectionInfo.Item5,
					connectionInfo.Item7,
					Environment.NewLine);
			}

			return sb.ToString();
		}

		private static string GetPolicySummary()
		{
			var policyItems = GetPolicyItems();
			var summary = string.Empty;
			foreach (var policyItem in policyItems.ToArray())
			{
				// Uses the raw property name rather than NameFormatted. No policy items yields an
				// empty string.
				summary = summary + policyItem.Name + ": " + policyItem.Value + Environment.NewLine;
			}

			return summary;
		}

		public static string CreateDataSourceAnalysis()
		{
			return DataSourceManager.DataSource.CreateDataSourceAnalysis();
		}

		private static string GetRepositorySummary()
		{
			var sb = new StringBuilder();
			RepositoryEntity[] repositories = RepositoryManager.Repositories;
			if (repositories == null)
			{
				return string.Empty;
			}

			foreach (var repositoryEntity in repositories)
			{
				sb.AppendLine(string.Format("{0}; ID = {1}", repositoryEntity.Name, repositoryEntity.IDString));
			}

			// This line is added after the repository list, but only when the repository array is
			// non-null.
			sb.AppendLine("SessionCachingType = " + DataSourceManager.DataSource.SessionCachingType);

			return sb.ToString();
		}
		
		private static string Bool2Str(bool value)
		{
			if (!value)
			{
				return "OFF";
			}

			return "ON";
		}
	}
}
