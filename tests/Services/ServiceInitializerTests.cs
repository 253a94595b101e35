using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class ServiceInitializerTests
	{
		[Fact]
		public void StartRegistersTheServicesAndOpensTheLocalDataSource()
		{
			Program.Start(null);

			Assert.IsType<LockService>(Kernel.LockService);
			Assert.IsType<ProfileService>(Kernel.ProfileService);
			Assert.Same(Kernel.LogService, ServiceContainer.Resolve<ILogService>());
			Assert.NotNull(Kernel.UIService);
			Assert.Equal("Android", ApplicationManager.Descriptor.ClientPlatform);

			var dataSource = DataSourceManager.GetDefaultDataSource();
			Assert.IsType<XmlConnectionDataSource>(dataSource);
			Assert.True(DataSourceManager.SelectDataSource(dataSource.ID));
			ConnectionManager.LoadConnections(ConnectionManager.DataSource);
			Assert.True(ConnectionManager.IsReady);

			Application.Shutdown();
		}

		[Fact]
		public void OptionsAndTemplatesSavedAtOneStartAreReadAtTheNext()
		{
			Program.Start(null);
			var dataSourceID = DataSourceManager.GetDefaultDataSource().ID;
			var template = new Connection { Name = "Admin RDP", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.9" };
			OptionManager.Options.ApplicationLockTimerMs = 123456;
			TemplateManager.AddLocalTemplate(template);
			Application.Shutdown();

			Program.Start(null);

			Assert.Equal(dataSourceID, DataSourceManager.GetDefaultDataSource().ID);
			Assert.Equal(123456, OptionManager.Options.ApplicationLockTimerMs);
			var copy = TemplateManager.FindLocalTemplate(template.ID.ToString());
			Assert.Equal(new object[] { "Admin RDP", "10.0.0.9", true }, new object[] { copy.Name, copy.Host, copy.LocalTemplate });
			TemplateManager.RemoveLocalTemplate(copy);
			Application.Shutdown();
		}
	}
}
