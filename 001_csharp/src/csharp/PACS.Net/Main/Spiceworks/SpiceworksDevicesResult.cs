/*
 * Wraps the outcome of a device request: either the device array taken from a SpiceworksDevices
 * object with an empty message, or a message, optionally with raw XML, and a null device array.
 */
namespace Daldevel.SpiceworksManagement
{
	using Business;

	public class SpiceworksDevicesResult
	{
		#region Properties

		private string message;
		private SpiceworksDevice[] spiceworksDevices;
		private string xml;

		public string Message
		{
			get { return this.message; }
			set { this.message = value; }
		}

		public SpiceworksDevice[] SpiceworksDevices
		{
			get { return this.spiceworksDevices; }
			set { this.spiceworksDevices = value; }
		}

		public string Xml
		{
			get { return this.xml; }
			set { this.xml = value; }
		}

		#endregion

		/// <summary>
		/// Reads SpiceworksDeviceList directly, so a null argument throws; Xml stays null on this
		/// path.
		/// </summary>
		public SpiceworksDevicesResult(SpiceworksDevices spiceworksDevices)
		{
			SpiceworksDevices = spiceworksDevices.SpiceworksDeviceList;
			Message = string.Empty;
		}

		public SpiceworksDevicesResult(string message)
		{
			SpiceworksDevices = null;
			Message = message;
		}

		public SpiceworksDevicesResult(string message, string xml)
		{
			SpiceworksDevices = null;
			Message = message;
			Xml = xml;
		}
	}
}
