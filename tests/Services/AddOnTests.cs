using System;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using RemoteDesktopManager.AddOn;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class AddOnTests
	{
		[Fact]
		public void TheBuiltInSessionAddOnsAreRegisteredAndAMissingOneIsFound()
		{
			EntryHost.Start();
			var anyDesk = AddOn(new AnyDeskAddOn().AddOnID);
			var ammyy = AddOn(new AmmyyAdminAddOn().AddOnID);
			var missing = AddOn(Guid.NewGuid());
			var count = Android.App.Application.StartedActivities.Length;

			Assert.All(new[] { anyDesk, ammyy }, c => Assert.IsType<AddOnConnectionTypeDescriptor>(ConnectionTypeManager.Find(c)));
			Assert.Equal(new[] { "AnyDesk", "AmmyyAdmin" }, new[] { anyDesk, ammyy }.Select(c => AddOnManager.AddOnName(c.ConnectionSubType)));
			ConnectionManager.OpenConnection(anyDesk, OpenConnectionMode.External);
			ConnectionManager.OpenConnection(ammyy, OpenConnectionMode.External);
			Assert.Equal(new[] { anyDesk.ID, ammyy.ID }, EntryHost.Handed(count).Select(c => c.ID));

			// An entry of an add-on that is not installed.
			Assert.True(AddOnManager.IsMissingAddOn(missing));
			Assert.Equal(new[] { missing.ConnectionSubType }, AddOnManager.GetMissingAddOns(new[] { anyDesk, missing, ammyy }));
			Application.Shutdown();
		}

		private static Connection AddOn(Guid addOnID)
		{
			return new Connection { Name = "addon " + addOnID, ConnectionType = ConnectionType.AddOn, ConnectionSubType = addOnID.ToString(), Host = "127.0.0.1" };
		}
	}
}
