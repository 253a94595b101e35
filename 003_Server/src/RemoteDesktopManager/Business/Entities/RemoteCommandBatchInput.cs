namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class RemoteCommandBatchInput
    {
        public string CommandName { get; set; }

        /// <summary>One command for each entry of the batch.</summary>
        public RemoteCommandInput[] Commands { get; set; }
    }
}
