// Stand-in for Mono.Android's Java.Net.URL: an absolute URL; one without a protocol is refused, as in Java.
using System;

namespace Java.Net
{
	public class URL
	{
		private readonly Uri uri;

		public URL(string spec)
		{
			if (!Uri.TryCreate(spec, UriKind.Absolute, out uri) || uri.IsFile && !spec.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				throw new UriFormatException("no protocol: " + spec);
		}

		// Only HTTP and HTTPS connections are made on this host.
		public URLConnection OpenConnection()
		{
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
				throw new NotSupportedException("unsupported protocol: " + uri.Scheme);

			return new HttpURLConnection(uri);
		}
	}
}
