// Stand-in for the Dropbox .NET SDK's upload write mode (Dropbox.Api is not served here).
namespace Dropbox.Api.Files
{
    /// <summary>
    /// What an upload does when the file exists.
    /// </summary>
    public class WriteMode
    {
        public sealed class Overwrite : WriteMode
        {
            public static readonly Overwrite Instance = new Overwrite();
        }
    }
}
