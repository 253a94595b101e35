using System;

namespace Daldevel.TrueKeyManagement;

internal static class ResourceStrings
{
	public static string GetString(int offset)
	{
		switch (offset)
		{
			case 39003:
				return "words";
			case 39068:
				return "Invalid key length: {0} bytes (16, 24 or 32 expected)";
			case 39092:
				return "key";
			case 39096:
				return "The word count must be a multiple of 4";
			default:
				throw new ArgumentOutOfRangeException(nameof(offset));
		}
	}
}
