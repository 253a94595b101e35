// Stand-in for the Dropbox .NET SDK's file metadata (Dropbox.Api is not served here).
using System;

namespace Dropbox.Api.Files
{
    public class FileMetadata : Metadata
    {
        public DateTime ServerModified { get; set; }
    }
}
