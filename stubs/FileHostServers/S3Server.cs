// Stand-in for Amazon S3 (or an S3-compatible store), which cannot be reached here: the REST calls on objects in
// path-style buckets (PUT, GET, HEAD, DELETE) and the list of buckets, for one access key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Daldevel.Stubs.FileHosts
{
	public sealed class S3Server : LoopbackHttpServer
	{
		private readonly string accessKeyId;
		private readonly Dictionary<string, Dictionary<string, byte[]>> buckets = new Dictionary<string, Dictionary<string, byte[]>>();

		/// <summary>A store that answers the requests signed with this access key, holding these empty buckets.</summary>
		public S3Server(string accessKeyId, params string[] bucketNames)
		{
			this.accessKeyId = accessKeyId;
			foreach (var name in bucketNames)
				buckets[name] = new Dictionary<string, byte[]>();
		}

		protected override byte[] Answer(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
		{
			// AWS signature version 4: "AWS4-HMAC-SHA256 Credential=KEY/date/region/s3/aws4_request, ..."
			var credential = Regex.Match(request.Headers["Authorization"] ?? string.Empty, @"Credential=([^/,\s]+)/");
			if (credential.Groups[1].Value != accessKeyId)
				return Error(response, 403, "InvalidAccessKeyId", "The AWS Access Key Id you provided does not exist in our records.");

			var path = request.Url.AbsolutePath.TrimStart('/');
			var slash = path.IndexOf('/');
			var bucketName = Uri.UnescapeDataString(slash < 0 ? path : path.Substring(0, slash));
			var key = slash < 0 ? string.Empty : Uri.UnescapeDataString(path.Substring(slash + 1));
			if (bucketName.Length == 0)
			{
				var list = string.Concat(buckets.Keys.Select(b => "<Bucket><Name>" + SecurityElement.Escape(b) + "</Name><CreationDate>2024-01-01T00:00:00.000Z</CreationDate></Bucket>"));
				return Xml(response, 200, "<ListAllMyBucketsResult xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"><Owner><ID>" + accessKeyId + "</ID></Owner><Buckets>" + list + "</Buckets></ListAllMyBucketsResult>");
			}

			if (!buckets.TryGetValue(bucketName, out var bucket))
				return Error(response, 404, "NoSuchBucket", "The specified bucket does not exist");

			byte[] data;
			switch (request.HttpMethod)
			{
				case "PUT":
					data = (request.Headers["x-amz-content-sha256"] ?? string.Empty).StartsWith("STREAMING-") ? Unchunk(body) : body;
					bucket[key] = data;
					response.AddHeader("ETag", ETag(data));
					return new byte[0];
				case "DELETE":
					bucket.Remove(key);
					response.StatusCode = 204;
					return new byte[0];
				case "GET":
				case "HEAD":
					if (!bucket.TryGetValue(key, out data))
						return Error(response, 404, "NoSuchKey", "The specified key does not exist.");
					response.ContentType = "application/octet-stream";
					response.AddHeader("ETag", ETag(data));
					return data;
				default:
					return Error(response, 405, "MethodNotAllowed", "The specified method is not allowed against this resource.");
			}
		}

		private static byte[] Error(HttpListenerResponse response, int status, string code, string message)
		{
			return Xml(response, status, "<Error><Code>" + code + "</Code><Message>" + message + "</Message></Error>");
		}

		private static string ETag(byte[] data)
		{
			using (var md5 = MD5.Create())
				return "\"" + BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty).ToLowerInvariant() + "\"";
		}

		/// <summary>The payload of a body sent in signed chunks: "SIZE;chunk-signature=...\r\nDATA\r\n", up to a chunk of size 0.</summary>
		private static byte[] Unchunk(byte[] body)
		{
			using (var output = new MemoryStream())
			{
				var position = 0;
				while (position < body.Length)
				{
					var lineEnd = Array.IndexOf(body, (byte)'\n', position);
					var header = Encoding.ASCII.GetString(body, position, lineEnd - position).Trim();
					var size = Convert.ToInt32(header.Split(';')[0], 16);
					if (size == 0)
						break;
					output.Write(body, lineEnd + 1, size);
					position = lineEnd + 1 + size + 2;
				}

				return output.ToArray();
			}
		}

		private static byte[] Xml(HttpListenerResponse response, int status, string xml)
		{
			return Text(response, status, "application/xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + xml);
		}
	}
}
