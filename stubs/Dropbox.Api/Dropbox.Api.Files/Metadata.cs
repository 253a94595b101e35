// Stand-in for the Dropbox .NET SDK's file or folder metadata (Dropbox.Api is not served here).
namespace Dropbox.Api.Files
{
    public class Metadata
    {
    }
}
