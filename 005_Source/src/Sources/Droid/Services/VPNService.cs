/*
 * Gives VPN descriptors and the VPN open, close, wait and lookup calls through IVPNService by
 * forwarding them to VPNManager. IsExcludedType and IsLinkableVPN are the exceptions: they return
 * true for any argument without consulting the manager.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class VPNService : IVPNService
	{
		public VPNTypeDescriptor[] Descriptors
		{
			get
			{
				return VPNManager.Descriptors;
			}
		}

		public string ServiceName
		{
			get
			{
				return "VPNService";
			}
		}

		/// <summary>
		/// Returns the same VPNTypeDescriptor array typed as IConnectionTypeDescriptor[] through
		/// array covariance. Storing a descriptor of another type into it throws
		/// ArrayTypeMismatchException.
		/// </summary>
		IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors
		{
			get
			{
				return this.Descriptors;
			}
		}

		public bool CloseVPN(Connection connection, bool forceClose = false)
		{
			return VPNManager.CloseVPN(connection, forceClose);
		}

		public VPNTypeDescriptor Find(VPNApplication connectionType, string connectionSubType)
		{
			return VPNManager.Find(connectionType, connectionSubType);
		}

		public string[] GetAllVPNGroupName(Connection[] connections)
		{
			return VPNManager.GetAllVPNGroupName(connections);
		}

		public OpenedConnection[] GetOpenedConnections()
		{
			return VPNManager.GetOpenedConnections();
		}

		public bool IsExcludedType(VPNTypeDescriptor vpnTypeDescriptor)
		{
			return true;
		}

		public bool IsLinkableVPN(Connection connection)
		{
			return true;
		}

		public VpnResult OpenVPN(Connection connection)
		{
			return VPNManager.OpenVPN(connection);
		}

		public void ShowWaitVPN(int waitTime)
		{
			VPNManager.ShowWaitVPN(waitTime);
		}
	}
}
