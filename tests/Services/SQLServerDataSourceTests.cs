using System;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// SQL Server can't run here: its data source, security, e-mail subscriptions and the DPS administration are
	/// followed from their entry to the SqlClient call, against a loopback port where no server listens.
	/// </summary>
	public class SQLServerDataSourceTests : IDisposable
	{
		private readonly string _server;

		public SQLServerDataSourceTests()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			_server = "127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Program.Start(null);
		}

		public void Dispose()
		{
			Application.Shutdown();
		}

		[Fact]
		public void ASqlLoginReachesTheConnectionStringAndAnUnreachableServerIsReported()
		{
			var dataSource = new SQLServerConnectionDataSource { Server = _server, Database = "rdm", LoginMode = SqlServerLoginMode.Default, User = "rdm", Password = "Rdm-Pa55", Timeout = 2 };

			var builder = new SqlConnectionStringBuilder(dataSource.ConnectionString);
			Assert.Equal(new object[] { _server, "rdm", "rdm", "Rdm-Pa55", false }, new object[] { builder.DataSource, builder.InitialCatalog, builder.UserID, builder.Password, builder.IntegratedSecurity });

			// SqlClient's "could not open a connection" (SNI error 40), with the offer to go offline
			var error = Assert.Throws<TryGoOfflineException>(() => dataSource.Upgrader.IsUpgradeRequired);
			Assert.Contains("error: 40", dataSource.GetConnectionErrorMessage(error));
		}

		[Fact]
		public void AConnectionStringThatDoesNotParseIsReportedByTheConnectionTests()
		{
			Assert.Equal(TestDatabaseConnectionCode.Error, RDMSManager.TestConnection("no such setting").Code);
			Assert.Equal(TestDatabaseConnectionCode.ErrorInQuery, RDMSManager.TestDatabaseConnection("no such setting").Code);
		}

		[Fact]
		public void TheUsersAreReadThroughSqlClient()
		{
			var dataSource = new SQLServerConnectionDataSource { Server = _server, Database = "rdm", LoginMode = SqlServerLoginMode.Default, User = "rdm", Password = "Rdm-Pa55", Timeout = 2 };

			Assert.ThrowsAny<SqlException>(() => dataSource.Security.GetUsers());
		}

		[Fact]
		public void SubscriptionsAreSavedThroughSqlClient()
		{
			var manager = new RDMSLocalManager(new DPSServerInstanceBase { ConnectionString = "Data Source=" + _server + ";Initial Catalog=dps;User ID=sa;Password=x;Connect Timeout=2" });

			Assert.True(manager.DataSource.Security.IsEmailNotificationSupported);
			Assert.ThrowsAny<SqlException>(() => manager.SaveSubscriptions(new[] { new SubscriptionEntity { ID = Guid.NewGuid(), UserID = Guid.NewGuid(), IsActive = true } }));
		}

		[Fact]
		public void ADpsServerIsAdministeredThroughSqlClient()
		{
			var manager = new RDMSLocalManager(new DPSServerInstanceBase { ConnectionString = "Data Source=" + _server + ";Initial Catalog=dps;User ID=sa;Password=x;Connect Timeout=2" });

			Assert.ThrowsAny<SqlException>(() => manager.GetAllUsers(false));
		}
	}
}
