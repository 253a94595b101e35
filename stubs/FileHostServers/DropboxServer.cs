// Stand-in for Dropbox, which cannot be reached here: the API v2 routes that read an account, read a file's metadata,
// download and upload a file, for one access token; paths are case-insensitive, as in Dropbox.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.Stubs.FileHosts
{
	public sealed class DropboxServer : LoopbackHttpServer
	{
		private readonly string accessToken;
		private readonly Dictionary<string, (string Path, byte[] Content, DateTime Modified)> files = new Dictionary<string, (string, byte[], DateTime)>(StringComparer.OrdinalIgnoreCase);

		/// <summary>An account with no files, reached with this access token.</summary>
		public DropboxServer(string accessToken)
		{
			this.accessToken = accessToken;
		}

		protected override byte[] Answer(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
		{
			if (request.Headers["Authorization"] != "Bearer " + accessToken)
				return Json(response, 401, new JObject { ["error_summary"] = "invalid_access_token/", ["error"] = new JObject { [".tag"] = "invalid_access_token" } });

			var route = request.Url.AbsolutePath;
			if (route == "/2/users/get_current_account")
				return Json(response, 200, new JObject { ["account_id"] = "dbid:stand-in", ["email"] = "user@example.com" });

			if (route != "/2/files/get_metadata" && route != "/2/files/download" && route != "/2/files/upload")
				return Json(response, 404, new JObject { ["error_summary"] = "unknown route " + route });

			// RPC routes take their argument as the body, content routes in the Dropbox-API-Arg header.
			var argument = JObject.Parse(route == "/2/files/get_metadata" ? Encoding.UTF8.GetString(body) : request.Headers["Dropbox-API-Arg"] ?? "{}");
			var path = (string)argument["path"];
			if (route == "/2/files/upload")
			{
				files[path] = (path, body, DateTime.UtcNow);
				return Json(response, 200, Metadata(files[path]));
			}

			if (!files.TryGetValue(path, out var file))
				return Json(response, 409, new JObject { ["error_summary"] = "path/not_found/", ["error"] = new JObject { [".tag"] = "path", ["path"] = new JObject { [".tag"] = "not_found" } } });

			if (route == "/2/files/get_metadata")
				return Json(response, 200, Metadata(file));

			response.AddHeader("Dropbox-API-Result", Metadata(file).ToString(Formatting.None));
			response.ContentType = "application/octet-stream";
			return file.Content;
		}

		private static JObject Metadata((string Path, byte[] Content, DateTime Modified) file)
		{
			return new JObject
			{
				[".tag"] = "file",
				["name"] = file.Path.Substring(file.Path.LastIndexOf('/') + 1),
				["path_display"] = file.Path,
				["server_modified"] = file.Modified.ToString("yyyy-MM-ddTHH:mm:ssZ"),
				["size"] = file.Content.Length
			};
		}

		private static byte[] Json(HttpListenerResponse response, int status, JObject answer)
		{
			return Text(response, status, "application/json", answer.ToString(Formatting.None));
		}
	}
}
