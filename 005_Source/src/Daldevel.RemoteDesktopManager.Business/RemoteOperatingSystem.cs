namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The operating system part of an inventory; memory sizes are read in kilobytes.
    /// </summary>
    public class RemoteOperatingSystem
    {
        public long FreePhysicalMemory { get; set; }

        public long FreeVirtualMemory { get; set; }

        public long SizeStoredInPagingFiles { get; set; }

        public long TotalVirtualMemorySize { get; set; }

        public long TotalVisibleMemorySize { get; set; }

        public RemoteOperatingSystem Copy()
        {
            return (RemoteOperatingSystem)this.MemberwiseClone();
        }
    }
}
