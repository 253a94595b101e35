// Stand-in for the Dropbox .NET SDK's metadata error (Dropbox.Api is not served here).
namespace Dropbox.Api.Files
{
    /// <summary>
    /// Why the metadata of a path could not be read (e.g. the path doesn't exist).
    /// </summary>
    public class GetMetadataError
    {
    }
}
