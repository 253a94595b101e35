using System;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The data source is in a state where it must be disconnected (e.g. an inconsistent database).
    /// </summary>
    public class DisconnectConnectionException : Exception
    {
        public DisconnectConnectionException(string message, BaseConnectionDataSource dataSource)
            : base(message)
        {
            this.DataSource = dataSource;
        }

        public BaseConnectionDataSource DataSource { get; }
    }
}
