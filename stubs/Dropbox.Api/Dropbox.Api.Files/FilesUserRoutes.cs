// Stand-in for the Dropbox .NET SDK's file routes (Dropbox.Api is not served here; no Dropbox server can be reached).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Dropbox.Api.Stone;

namespace Dropbox.Api.Files
{
    /// <summary>
    /// The file calls: each fails, Dropbox can't be reached.
    /// </summary>
    public class FilesUserRoutes
    {
        public Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path)
        {
            return DropboxUnreachable.Fail<IDownloadResponse<FileMetadata>>();
        }

        public Task<Metadata> GetMetadataAsync(string path)
        {
            return DropboxUnreachable.Fail<Metadata>();
        }

        public Task<FileMetadata> UploadAsync(string path, WriteMode mode, bool autorename, DateTime? clientModified, bool mute, IEnumerable<object> propertyGroups, bool strictConflict, Stream body)
        {
            return DropboxUnreachable.Fail<FileMetadata>();
        }
    }
}
