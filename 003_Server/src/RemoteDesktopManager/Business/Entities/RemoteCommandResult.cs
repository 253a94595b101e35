namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class RemoteCommandResult
    {
        /// <summary>What the command returned, as JSON.</summary>
        public string Data { get; set; }

        public string ErrorMessage { get; set; }
    }
}
