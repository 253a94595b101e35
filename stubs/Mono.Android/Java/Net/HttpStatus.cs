// Stand-in for Mono.Android's Java.Net.HttpStatus: HTTP status codes.
namespace Java.Net
{
	public enum HttpStatus
	{
		Ok = 200
	}
}
