/*
 * A serializable pair that links a data source, by its Guid, to a serial string.
 */
using System;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Services
{

	[Serializable]
	public class SerialToken
	{
        public Guid DataSourceID { get; set; }
        public string Serial { get; set; }
	}

}
