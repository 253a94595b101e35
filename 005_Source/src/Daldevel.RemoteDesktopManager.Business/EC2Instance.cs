namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An instance of an Amazon EC2 account, as the EC2 synchronizer reads it.
    /// </summary>
    public class EC2Instance
    {
        public string InstanceId { get; set; }

        /// <summary>The value of the instance's Name tag.</summary>
        public string Name { get; set; }

        /// <summary>The address the instance is reached at (its public DNS name or its IP address).</summary>
        public string Address { get; set; }

        /// <summary>"windows" for a Windows instance; empty for the others.</summary>
        public string Platform { get; set; }
    }
}
