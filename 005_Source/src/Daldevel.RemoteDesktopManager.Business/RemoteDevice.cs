namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The input and other devices of a computer of the inventory, by kind.
    /// </summary>
    public class RemoteDevice
    {
        public RemoteKeyboard[] Keyboards { get; set; }

        public RemotePointingDevice[] PointingDevices { get; set; }

        public RemoteSimpleDevice[] SimpleDevice { get; set; }

        /// <summary>
        /// A keyboard (its properties are shown by name).
        /// </summary>
        public class RemoteKeyboard
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// A mouse or another pointing device.
        /// </summary>
        public class RemotePointingDevice
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// Another device.
        /// </summary>
        public class RemoteSimpleDevice
        {
            public string Name { get; set; }
        }
    }
}
