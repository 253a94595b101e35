using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class ServiceInitializerTests
	{
		[Fact]
		public void StartRegistersTheServicesThatKernelHandsOut()
		{
			ServiceInitializer.Initialize();

			Assert.IsType<LockService>(Kernel.LockService);
			Assert.IsType<ProfileService>(Kernel.ProfileService);
			Assert.Same(Kernel.LogService, ServiceContainer.Resolve<ILogService>());
			Assert.ThrowsAny<Exception>(() => Kernel.UIService);
		}
	}
}
