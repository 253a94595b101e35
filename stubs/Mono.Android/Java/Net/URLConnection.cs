// Stand-in for Mono.Android's Java.Net.URLConnection. The content type of a file name is looked up in the MIME
// table of System.Web; a name it does not know gives null, as in Java.
using System.Web;

namespace Java.Net
{
	public abstract class URLConnection
	{
		public static string GuessContentTypeFromName(string fname)
		{
			var type = MimeMapping.GetMimeMapping(fname);
			return type == "application/octet-stream" ? null : type;
		}
	}
}
