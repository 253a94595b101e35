/*
 * Implements a table-driven block cipher over Block values that are built from four uint words.
 * The static constructor builds the shared tables once, in a fixed order: seed bytes, a
 * permutation derived from them, a substitution box, its inverse, and then two sets of lookup
 * tables. Each instance expands its key into round words and derives a second schedule from those
 * words through the substitution box and one table set. ProcessBlock picks one schedule, one table
 * set and one substitution box for each direction, based on a flag that Encrypt and Decrypt
 * compute from ResourceTables.
 */
using System;

namespace Daldevel.TrueKeyManagement;

internal class BlockCipher
{
	/// <summary>
	/// Rows of lookup words indexed by a byte. ProcessBlock uses this set when not running forward,
	/// and DeriveDecryptionSubkeys uses it to transform the middle round words.
	/// </summary>
	private static readonly uint[,] encryptTables;

	/// <summary>
	/// Built from seed and sbox; ProcessBlock uses this set when the forward flag is set.
	/// </summary>
	private static readonly uint[,] decryptTables;

	/// <summary>
	/// Built from sbox by InvertPermutation; used for the final output layer when not running
	/// forward.
	/// </summary>
	private static readonly byte[] inverseSbox;

	private static readonly byte[] sbox;

	private readonly uint[] decryptionKey;

	/// <summary>
	/// Round words from ExpandKey, used as they are in the forward direction and as the input to
	/// decryptionKey.
	/// </summary>
	private readonly uint[] expandedKey;

	/// <summary>
	/// The order of these calls matters: sbox needs both seed and permuted, inverseSbox needs sbox,
	/// and both table sets need seed and sbox.
	/// </summary>
	static BlockCipher()
	{
		var seed = CreateSeedBytes();
		var permuted = PermuteWithIndex(seed);
		sbox = ComputeSbox(seed, permuted);
		inverseSbox = InvertPermutation(sbox);
		decryptTables = BuildDecryptTables(seed, sbox);
		encryptTables = BuildEncryptTables(seed, sbox);
	}

	/// <summary>
	/// A null key fails when ExpandKey reads its Length, and an unsupported length throws before
	/// any field is set. The static tables already exist by this point, because the runtime runs
	/// the static constructor first.
	/// </summary>
	public BlockCipher(byte[] key)
	{
		expandedKey = ExpandKey(key, sbox);
		decryptionKey = DeriveDecryptionSubkeys(expandedKey, sbox, encryptTables);
	}

	public Block Encrypt(Block block)
	{
		// The direction flag is the result of comparing a ResourceTables value with zero, so which
		// path runs depends on that value.
		return ProcessBlock(block, ResourceTables.GetInt32(4) != 0);
	}

	public Block Decrypt(Block block)
	{
		return ProcessBlock(block, ResourceTables.GetInt32(2) != 0);
	}

	/// <summary>
	/// Walks value through a chain of seed lookups, one step per column. It mixes three chained
	/// seed bytes and value into one word, then writes that word into every row at column
	/// substitution[value].
	/// </summary>
	internal static uint[,] BuildEncryptTables(byte[] seed, byte[] substitution)
	{
		var tables = new uint[ResourceTables.GetInt32(5), ResourceTables.GetInt32(32)];
		var value = (uint) ResourceTables.GetInt32(2);
		for (var count = ResourceTables.GetInt32(2); count < ResourceTables.GetInt32(32); count += ResourceTables.GetInt32(4))
		{
			uint first = seed[value];
			uint second = seed[first];
			var word = (uint) (seed[second] * ResourceTables.GetInt32(33)) ^
			           second * (uint) ResourceTables.GetInt32(34) ^
			           first * (uint) ResourceTables.GetInt32(35) ^
			           value * (uint) ResourceTables.GetInt32(36);
			for (var row = ResourceTables.GetInt32(2); row < ResourceTables.GetInt32(5); row += ResourceTables.GetInt32(4))
			{
				// Each row gets the word after one more shift-and-XOR step, so later rows hold
				// further-transformed copies of the same starting word.
				word = word << ResourceTables.GetInt32(16) ^ word >> ResourceTables.GetInt32(7);
				tables[row, substitution[value]] = word;
			}

			// Math.Max keeps the XOR step at or above ResourceTables.GetInt32(4), so each step
			// always moves value by a nonzero amount.
			value ^= Math.Max(first, (uint) ResourceTables.GetInt32(4));
		}

		return tables;
	}

	/// <summary>
	/// Each byte depends only on its index, through a shift XORed with a multiple of the index's
	/// high bits, and the result is truncated to a byte.
	/// </summary>
	internal static byte[] CreateSeedBytes()
	{
		var bytes = new byte[ResourceTables.GetInt32(32)];
		for (var index = ResourceTables.GetInt32(2); index < ResourceTables.GetInt32(32); index += ResourceTables.GetInt32(4))
		{
			bytes[index] = (byte) (index << ResourceTables.GetInt32(4) ^
			                       (index >> ResourceTables.GetInt32(29)) * ResourceTables.GetInt32(37));
		}

		return bytes;
	}

	/// <summary>
	/// Works like BuildEncryptTables, but the starting word comes from substitution[value] and its
	/// seed byte.
	/// </summary>
	internal static uint[,] BuildDecryptTables(byte[] seed, byte[] substitution)
	{
		var tables = new uint[ResourceTables.GetInt32(5), ResourceTables.GetInt32(32)];
		var value = (uint) ResourceTables.GetInt32(2);
		for (var count = ResourceTables.GetInt32(2); count < ResourceTables.GetInt32(32); count += ResourceTables.GetInt32(4))
		{
			uint substituted = substitution[value];
			var word = (uint) (seed[substituted] * ResourceTables.GetInt32(35)) ^
			           substituted * (uint) ResourceTables.GetInt32(36);
			for (var row = ResourceTables.GetInt32(2); row < ResourceTables.GetInt32(5); row += ResourceTables.GetInt32(4))
			{
				word = word << ResourceTables.GetInt32(16) ^ word >> ResourceTables.GetInt32(7);
				// Unlike the encrypt tables, the column here is value itself, not
				// substitution[value].
				tables[row, (int) value] = word;
			}

			value ^= Math.Max((uint) seed[value], (uint) ResourceTables.GetInt32(4));
		}

		return tables;
	}

	/// <summary>
	/// Writes each index at the slot named by its entry. For example, permutation[3] = 7 gives
	/// result[7] = 3. Duplicate entries overwrite each other, and slots that no entry names stay
	/// zero.
	/// </summary>
	internal static byte[] InvertPermutation(byte[] permutation)
	{
		var result = new byte[ResourceTables.GetInt32(32)];
		for (var index = ResourceTables.GetInt32(2); index < ResourceTables.GetInt32(32); index += ResourceTables.GetInt32(4))
		{
			result[permutation[index]] = (byte) index;
		}

		return result;
	}

	/// <summary>
	/// position hops through result using seed bytes as XOR steps, while inverse follows the
	/// permuted chain. Each output byte comes from XORing inverse with shifted copies of itself and
	/// folding the high and low parts together with a constant.
	/// </summary>
	internal static byte[] ComputeSbox(byte[] seed, byte[] permuted)
	{
		var result = new byte[ResourceTables.GetInt32(32)];
		var position = ResourceTables.GetInt32(2);
		var inverse = ResourceTables.GetInt32(2);
		for (var count = ResourceTables.GetInt32(2); count < ResourceTables.GetInt32(32); count += ResourceTables.GetInt32(4))
		{
			var mixed = inverse ^
			            inverse << ResourceTables.GetInt32(4) ^
			            inverse << ResourceTables.GetInt32(3) ^
			            inverse << ResourceTables.GetInt32(10) ^
			            inverse << ResourceTables.GetInt32(5);
			result[position] = (byte) (mixed >> ResourceTables.GetInt32(7) ^
			                           mixed & ResourceTables.GetInt32(15) ^
			                           ResourceTables.GetInt32(38));
			// Both Math.Max calls hold the step and the chain value at or above
			// ResourceTables.GetInt32(4).
			var step = Math.Max((int) seed[position], ResourceTables.GetInt32(4));
			inverse = Math.Max((int) permuted[inverse], ResourceTables.GetInt32(4));
			position ^= step;
		}

		return result;
	}

	/// <summary>
	/// Places each index at the slot given by its source byte XORed with the index. For example,
	/// source[5] = 6 gives result[6 ^ 5] = result[3] = 5.
	/// </summary>
	internal static byte[] PermuteWithIndex(byte[] source)
	{
		var result = new byte[ResourceTables.GetInt32(32)];
		for (var index = ResourceTables.GetInt32(2); index < ResourceTables.GetInt32(32); index += ResourceTables.GetInt32(4))
		{
			result[source[index] ^ index] = (byte) index;
		}

		return result;
	}

	/// <summary>
	/// index counts up through result while remaining counts down through keys, so the groups of
	/// round words come out in reverse order.
	/// </summary>
	internal static uint[] DeriveDecryptionSubkeys(uint[] keys, byte[] substitution, uint[,] tables)
	{
		var result = new uint[keys.Length];
		var remaining = keys.Length;
		var index = ResourceTables.GetInt32(2);
		while (remaining != 0)
		{
			// The low bits of index choose whether to read the word at remaining or at the group
			// before it.
			var word = keys[(index & ResourceTables.GetInt32(10)) != 0 ? remaining : remaining - ResourceTables.GetInt32(5)];
			// Words in the first group and in the last group are copied unchanged. Every other
			// word is passed through the substitution box and then the table rows.
			if (remaining <= ResourceTables.GetInt32(5) || index < ResourceTables.GetInt32(5))
			{
				result[index] = word;
			}
			else
			{
				result[index] = tables[ResourceTables.GetInt32(2), substitution[(int) (word >> ResourceTables.GetInt32(16))]] ^
				                tables[ResourceTables.GetInt32(4), substitution[(int) (word >> ResourceTables.GetInt32(0)) & ResourceTables.GetInt32(15)]] ^
				                tables[ResourceTables.GetInt32(3), substitution[(int) (word >> ResourceTables.GetInt32(7)) & ResourceTables.GetInt32(15)]] ^
				                tables[ResourceTables.GetInt32(10), substitution[(int) word & ResourceTables.GetInt32(15)]];
			}

			index += ResourceTables.GetInt32(4);
			remaining -= ResourceTables.GetInt32(4);
		}

		return result;
	}

	/// <summary>
	/// Follows a word-recurrence key schedule: the first keyWords words come straight from the key,
	/// and each later word is the word keyWords places back XORed with a transform of the previous
	/// word.
	/// </summary>
	internal static uint[] ExpandKey(byte[] key, byte[] substitution)
	{
		var length = key.Length;
		// Only three key lengths from ResourceTables are accepted. Any other length throws, with
		// that length put into the message.
		if (length != ResourceTables.GetInt32(0) && length != ResourceTables.GetInt32(16) && length != ResourceTables.GetInt32(1))
			throw new ArgumentException(
				string.Format(ResourceStrings.GetString(39068), length),
				ResourceStrings.GetString(39092));

		// total is sized so that ProcessBlock's rounds formula (keys.Length / GetInt32(5) -
		// GetInt32(3)) grows with the key length.
		var keyWords = length / ResourceTables.GetInt32(5);
		var total = keyWords * ResourceTables.GetInt32(5) + ResourceTables.GetInt32(39);
		var words = new uint[total];
		var roundConstant = (uint) ResourceTables.GetInt32(4);

		for (var index = ResourceTables.GetInt32(2); index < keyWords; index += ResourceTables.GetInt32(4))
		{
			// Reads each key word with BitConverter and then reverses its byte order, so the
			// result does not depend on the platform's endianness.
			words[index] = WordConverter.SwapByteOrder(BitConverter.ToUInt32(key, index * ResourceTables.GetInt32(5)));
		}

		for (var index = keyWords; index < total; index += ResourceTables.GetInt32(4))
		{
			var word = words[index - ResourceTables.GetInt32(4)];
			// Words at a multiple of keyWords are substituted byte by byte. For one key size, the
			// words at an extra offset within each group are substituted too.
			if (index % keyWords == 0 ||
			    (keyWords == ResourceTables.GetInt32(7) && index % keyWords == ResourceTables.GetInt32(5)))
			{
				word = (uint) substitution[(int) (word >> ResourceTables.GetInt32(16))] << ResourceTables.GetInt32(16) ^
				       (uint) substitution[(int) (word >> ResourceTables.GetInt32(0)) & ResourceTables.GetInt32(15)] << ResourceTables.GetInt32(0) ^
				       (uint) substitution[(int) (word >> ResourceTables.GetInt32(7)) & ResourceTables.GetInt32(15)] << ResourceTables.GetInt32(7) ^
				       substitution[(int) word & ResourceTables.GetInt32(15)];
				if (index % keyWords == 0)
				{
					// Only at group boundaries: shifts the substituted word around and XORs in the
					// round constant. The constant then advances by a shift with a conditional
					// multiply.
					word = word << ResourceTables.GetInt32(7) ^ word >> ResourceTables.GetInt32(16) ^ roundConstant << ResourceTables.GetInt32(16);
					roundConstant = roundConstant << ResourceTables.GetInt32(4) ^
					                (roundConstant >> ResourceTables.GetInt32(29)) * (uint) ResourceTables.GetInt32(37);
				}
			}

			// Every derived word depends on the word keyWords places back, so words must be filled
			// in ascending order.
			words[index] = words[index - keyWords] ^ word;
		}

		return words;
	}

	/// <summary>
	/// Throws unless the length divides evenly into groups. Each Block is built from words starting
	/// at its group offset.
	/// </summary>
	internal static Block[] SplitIntoBlocks(uint[] words)
	{
		if (words.Length % ResourceTables.GetInt32(5) != 0)
			throw new ArgumentException(ResourceStrings.GetString(39096), ResourceStrings.GetString(39003));

		var blocks = new Block[words.Length / ResourceTables.GetInt32(5)];
		for (var index = ResourceTables.GetInt32(2); index < blocks.Length; index += ResourceTables.GetInt32(4))
		{
			blocks[index] = new Block(words, index * ResourceTables.GetInt32(5));
		}

		return blocks;
	}

	/// <summary>
	/// First XORs the input with the first round words, then runs the table rounds, then a final
	/// substitution-only layer.
	/// </summary>
	private Block ProcessBlock(Block block, bool forward)
	{
		var keys = forward ? expandedKey : decryptionKey;
		var word0 = block[ResourceTables.GetInt32(2)] ^ keys[ResourceTables.GetInt32(2)];
		// Running backward swaps which block positions feed word1 and word3.
		var word1 = block[forward ? ResourceTables.GetInt32(4) : ResourceTables.GetInt32(10)] ^ keys[ResourceTables.GetInt32(4)];
		var word2 = block[ResourceTables.GetInt32(3)] ^ keys[ResourceTables.GetInt32(3)];
		var word3 = block[forward ? ResourceTables.GetInt32(10) : ResourceTables.GetInt32(4)] ^ keys[ResourceTables.GetInt32(10)];

		// The round count depends only on the schedule length, so a longer key means more rounds.
		var rounds = keys.Length / ResourceTables.GetInt32(5) - ResourceTables.GetInt32(3);
		var keyIndex = ResourceTables.GetInt32(5);

		var tables = forward ? decryptTables : encryptTables;
		var substitution = forward ? sbox : inverseSbox;

		var output = new Block((uint) ResourceTables.GetInt32(2), (uint) ResourceTables.GetInt32(2),
			(uint) ResourceTables.GetInt32(2), (uint) ResourceTables.GetInt32(2));

		for (var round = ResourceTables.GetInt32(2); round < rounds; round += ResourceTables.GetInt32(4))
		{
			// Each new word takes one byte from each of the four current words, staggered across
			// them, looks each byte up in its own table row, and XORs in the next round word.
			var next0 = tables[ResourceTables.GetInt32(2), (int) (word0 >> ResourceTables.GetInt32(16))] ^
			            tables[ResourceTables.GetInt32(4), (int) (word1 >> ResourceTables.GetInt32(0)) & ResourceTables.GetInt32(15)] ^
			            tables[ResourceTables.GetInt32(3), (int) (word2 >> ResourceTables.GetInt32(7)) & ResourceTables.GetInt32(15)] ^
			            tables[ResourceTables.GetInt32(10), (int) word3 & ResourceTables.GetInt32(15)] ^
			            keys[keyIndex];
			var next1 = tables[ResourceTables.GetInt32(2), (int) (word1 >> ResourceTables.GetInt32(16))] ^
			            tables[ResourceTables.GetInt32(4), (int) (word2 >> ResourceTables.GetInt32(0)) & ResourceTables.GetInt32(15)] ^
			            tables[ResourceTables.GetInt32(3), (int) (word3 >> ResourceTables.GetInt32(7)) & ResourceTables.GetInt32(15)] ^
			            tables[ResourceTables.GetInt32(10), (int) word0 & ResourceTables.GetInt32(15)] ^
			            keys[keyIndex + ResourceTables.GetInt32(4)];
			var next2 = tables[ResourceTables.GetInt32(2), (int) (word2 >> ResourceTables.GetInt32(16))] ^
			            tables[ResourceTables.GetInt32(4), (int) (word3 >> ResourceTables.GetInt32(0)) & ResourceTables.GetInt32(15)] ^
			            tables[ResourceTables.GetInt32(3), (int) (word0 >> ResourceTables.GetInt32(7)) & ResourceTables.GetInt32(15)] ^
			            tables[ResourceTables.GetInt32(10), (int) word1 & ResourceTables.GetInt32(15)] ^
			            keys[keyIndex + ResourceTables.GetInt32(3)];
			var next3 = tables[ResourceTables.GetInt32(2), (int) (word3 >> ResourceTables.GetInt32(16))] ^
			            tables[ResourceTables.GetInt32(4), (int) (word0 >> ResourceTables.GetInt32(0)) & ResourceTables.GetInt32(15)] ^
			            tables[ResourceTables.GetInt32(3), (int) (word1 >> ResourceTables.GetInt32(7)) & ResourceTables.GetInt32(15)] ^
			            tables[ResourceTables.GetInt32(10), (int) word2 & ResourceTables.GetInt32(15)] ^
			            keys[keyIndex + ResourceTables.GetInt32(10)];
			word0 = next0;
			word1 = next1;
			word2 = next2;
			word3 = next3;
			keyIndex += ResourceTables.GetInt32(5);
		}

		// The final layer uses the substitution box instead of the tables, so each output word is
		// four substituted bytes plus one round word.
		for (var index = ResourceTables.GetInt32(2); index < ResourceTables.GetInt32(5); index += ResourceTables.GetInt32(4))
		{
			// Forward output fills slots in order. Otherwise the index is masked, which reorders
			// the slots so they match the swapped input positions.
			var target = forward ? index : ResourceTables.GetInt32(10) & -index;
			output[target] = (uint) substitution[(int) (word0 >> ResourceTables.GetInt32(16))] << ResourceTables.GetInt32(16) ^
			                 (uint) substitution[(int) (word1 >> ResourceTables.GetInt32(0)) & ResourceTables.GetInt32(15)] << ResourceTables.GetInt32(0) ^
			                 (uint) substitution[(int) (word2 >> ResourceTables.GetInt32(7)) & ResourceTables.GetInt32(15)] << ResourceTables.GetInt32(7) ^
			                 substitution[(int) word3 & ResourceTables.GetInt32(15)] ^
			                 keys[keyIndex];
			// Rotating the four words lets the same expression pick up the next staggered set of
			// bytes for the next output slot.
			var first = word0;
			word0 = word1;
			word1 = word2;
			word2 = word3;
			word3 = first;
			keyIndex += ResourceTables.GetInt32(4);
		}

		return output;
	}
}
