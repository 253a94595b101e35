namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// Something that logs in to the vendor cloud (a cloud data source, the online drive, the cloud account): the
    /// cloud web client uses it to log in again when its session is lost.
    /// </summary>
    public interface ICloudDataSource
    {
        string Server { get; }

        void Login();

        void Logoff(bool resetCredentials);
    }
}
