/*
 * Holds password text in a single Data string.
 */
using System.Security;

namespace Daldevel.Server.Pam.Dto
{
    public class PamPassword
    {
        public string Data { get; set; }
    }
}
