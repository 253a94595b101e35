namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A message the online service sends with a login.
    /// </summary>
    public class RDMOMessage
    {
        public RDMOMessageCode Code { get; set; }

        public string Message { get; set; }

        public RDMOMessagePriority Priority { get; set; }
    }
}
