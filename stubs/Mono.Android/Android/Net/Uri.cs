// Stand-in for Mono.Android's Android.Net.Uri: the text of a URI.
namespace Android.Net
{
	public sealed class Uri
	{
		private readonly string text;

		private Uri(string text)
		{
			this.text = text;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public override string ToString()
		{
			return text;
		}
	}
}
