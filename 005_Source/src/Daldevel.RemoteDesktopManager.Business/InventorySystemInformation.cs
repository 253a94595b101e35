namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The hardware and software inventory of a computer, section by section (a section is null when it was not read).
    /// </summary>
    public class InventorySystemInformation
    {
        public RemoteItem Bios { get; set; }

        public RemoteItem[] CDRoms { get; set; }

        public RemoteDevice Devices { get; set; }

        public RemoteItem[] LocalAccounts { get; set; }

        public RemoteItem[] LogicalDrives { get; set; }

        public RemoteItem[] Memory { get; set; }

        public RemoteItem[] Monitors { get; set; }

        public RemoteMotherboard[] Motherboards { get; set; }

        public RemoteItem[] NetworkAdapters { get; set; }

        public RemoteOperatingSystem OperatingSystem { get; set; }

        public RemotePrinter[] Printers { get; set; }

        public RemoteItem[] Processors { get; set; }

        public RemoteProgram[] Products { get; set; }

        public RemoteQuickFixEngineering[] QuickFixEngineerings { get; set; }

        public RemoteItem[] Shares { get; set; }

        public RemoteItem[] SoundDevice { get; set; }

        /// <summary>
        /// The computer system (name, maker, model...).
        /// </summary>
        public RemoteItem System { get; set; }

        public RemoteTimeZone TimeZone { get; set; }

        public RemoteItem[] Videos { get; set; }

        /// <summary>
        /// An item of a section (a processor, a drive, a share...): the HTML names it by its name, a network adapter
        /// by its description.
        /// </summary>
        public class RemoteItem
        {
            public string Description { get; set; }

            public string Name { get; set; }
        }
    }
}
