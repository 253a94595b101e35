using System.Text;

namespace Daldevel.TrueKeyManagement;

internal static class WordConverter
{
	// Swaps a word between little-endian (as BitConverter reads it) and big-endian (as the cipher uses it).
	public static uint SwapByteOrder(uint word)
	{
		return word << 24 | (word & 0xFF00) << 8 | (word >> 8) & 0xFF00 | word >> 24;
	}

	public static string ToText(byte[] data)
	{
		return Encoding.UTF8.GetString(data);
	}
}
