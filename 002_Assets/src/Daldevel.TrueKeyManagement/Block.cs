namespace Daldevel.TrueKeyManagement;

internal class Block
{
	private readonly uint[] words = new uint[4];

	public Block(uint word0, uint word1, uint word2, uint word3)
	{
		words[0] = word0;
		words[1] = word1;
		words[2] = word2;
		words[3] = word3;
	}

	public Block(uint[] source, int offset)
	{
		System.Array.Copy(source, offset, words, 0, words.Length);
	}

	public uint this[int index]
	{
		get => words[index];
		set => words[index] = value;
	}
}
