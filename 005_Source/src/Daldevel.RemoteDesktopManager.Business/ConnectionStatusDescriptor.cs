namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A status an entry can be given (its <see cref="Connection.Status"/> is the <see cref="ID"/>) and how it behaves.
    /// </summary>
    public class ConnectionStatusDescriptor
    {
        public ConnectionStatusDescriptor(string id, ConnectionStatusBehavior behavior)
        {
            ID = id;
            Behavior = behavior;
        }

        public string ID { get; private set; }

        public ConnectionStatusBehavior Behavior { get; private set; }
    }
}
