namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The hardware and software inventory of a computer, section by section (a section is null when it was not read).
    /// </summary>
    public class InventorySystemInformation
    {
        public object Bios { get; set; }

        public object[] CDRoms { get; set; }

        public RemoteDevice Devices { get; set; }

        public object[] LocalAccounts { get; set; }

        public object[] LogicalDrives { get; set; }

        public object[] Memory { get; set; }

        public object[] Monitors { get; set; }

        public RemoteMotherboard[] Motherboards { get; set; }

        public object[] NetworkAdapters { get; set; }

        public RemoteOperatingSystem OperatingSystem { get; set; }

        public RemotePrinter[] Printers { get; set; }

        public object[] Processors { get; set; }

        public RemoteProgram[] Products { get; set; }

        public RemoteQuickFixEngineering[] QuickFixEngineerings { get; set; }

        public object[] Shares { get; set; }

        public object[] SoundDevice { get; set; }

        /// <summary>
        /// The computer system (name, maker, model...).
        /// </summary>
        public object System { get; set; }

        public RemoteTimeZone TimeZone { get; set; }

        public object[] Videos { get; set; }
    }
}
