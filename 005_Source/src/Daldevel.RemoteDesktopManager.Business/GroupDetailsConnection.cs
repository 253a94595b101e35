namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a folder entry (<see cref="ConnectionType.Group"/>).
    /// </summary>
    public class GroupDetailsConnection
    {
        public GroupConnectionType GroupType { get; set; }

        public string ConnectionSubType { get; set; }

        public bool IsVirtual { get; set; }

        public bool IsCredendialOnly { get; set; }

        public bool PasswordMultiGroupSelect { get; set; }
    }
}
