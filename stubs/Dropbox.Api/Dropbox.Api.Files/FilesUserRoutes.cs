// Stand-in for the Dropbox .NET SDK's file routes (Dropbox.Api is not served here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Dropbox.Api.Stone;
using Newtonsoft.Json.Linq;

namespace Dropbox.Api.Files
{
    /// <summary>
    /// The file calls.
    /// </summary>
    public class FilesUserRoutes
    {
        private readonly DropboxTransport transport;

        internal FilesUserRoutes(DropboxTransport transport)
        {
            this.transport = transport;
        }

        public async Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path)
        {
            var answer = await this.transport.Call<object>("files/download", new JObject { ["path"] = path }, true);
            return new DownloadResponse(answer.Content);
        }

        public async Task<Metadata> GetMetadataAsync(string path)
        {
            var answer = await this.transport.Call<GetMetadataError>("files/get_metadata", new JObject { ["path"] = path }, false);
            return ToMetadata(answer.Result);
        }

        public async Task<FileMetadata> UploadAsync(string path, WriteMode mode, bool autorename, DateTime? clientModified, bool mute, IEnumerable<object> propertyGroups, bool strictConflict, Stream body)
        {
            var argument = new JObject
            {
                ["path"] = path,
                ["mode"] = mode is WriteMode.Overwrite ? "overwrite" : "add",
                ["autorename"] = autorename,
                ["mute"] = mute,
                ["strict_conflict"] = strictConflict
            };
            if (clientModified.HasValue)
            {
                argument["client_modified"] = clientModified.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            }

            using (var content = new MemoryStream())
            {
                body.CopyTo(content);
                var answer = await this.transport.Call<object>("files/upload", argument, true, content.ToArray());
                return (FileMetadata)ToMetadata(answer.Result);
            }
        }

        private static Metadata ToMetadata(JObject metadata)
        {
            if ((string)metadata[".tag"] != "file")
            {
                return new Metadata();
            }

            return new FileMetadata { ServerModified = DateTime.Parse((string)metadata["server_modified"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal) };
        }

        private sealed class DownloadResponse : IDownloadResponse<FileMetadata>
        {
            private readonly byte[] content;

            public DownloadResponse(byte[] content)
            {
                this.content = content;
            }

            public Task<byte[]> GetContentAsByteArrayAsync()
            {
                return Task.FromResult(this.content);
            }
        }
    }
}
