/*
 * Holds a single message string as a response object.
 */
namespace Daldevel.Server.Pam.Dto
{
    public class PamResponse
    {
        public string Message { get; set; }
    }
}
