using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// Starts the program as the host does on its local data source, and keeps the names of the host's prompts.
	/// </summary>
	internal static class EntryHost
	{
		public static List<string> Start(Func<MethodInfo, object[], object> answer = null)
		{
			var prompts = new List<string>();
			Program.Start((method, args) =>
			{
				prompts.Add(method.Name);
				return (answer ?? HostPrompt.DefaultAnswer)(method, args);
			});
			DataSourceManager.SelectDataSource(DataSourceManager.GetDefaultDataSource().ID);
			ConnectionManager.LoadConnections(ConnectionManager.DataSource);
			return prompts;
		}

		public static Connection Add(Connection connection)
		{
			ConnectionManager.AddConnection(ConnectionManager.DataSource, connection, false);
			return connection;
		}

		/// <summary>The entries handed to the host's session screen since it had been handed <paramref name="count"/>.</summary>
		public static Connection[] Handed(int count)
		{
			return Android.App.Application.StartedActivities.Skip(count)
				.Select(intent => SerializationManager.LoadObjectFromString<Connection>(intent.GetStringExtra(HostConnector.ExtraConnection)))
				.ToArray();
		}
	}
}
