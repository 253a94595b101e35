namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// An attachment as the server API describes it.
    /// </summary>
    public class AttachmentInfo
    {
    }
}
