namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class RemoteCommandBatchResult
    {
        /// <summary>The result of each command, in the order of the batch.</summary>
        public RemoteCommandResult[] Results { get; set; }
    }
}
