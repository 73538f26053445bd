using System;
using System.IO;

/// <summary>
/// TreeHash-related utility methods.
/// </summary>
class TreeHash
{
	/// <summary>
	/// The Tree Hash shaCheckSum block size for partitioning a SHA256 hash.
	/// This is required for efficient shaCheckSum calculations for large files like files > 4GB using Amazon Glacier
	/// </summary>
	private const int BLOCK_SIZE = 1048576;

	/// <summary>
	/// Calculate the tree hash.
	/// </summary>
	/// <param name="inputFile">The stream whose hash needs to be checked.</param>
	/// <returns>byte[] containing the tree hash of the stream.</returns>
	public static byte[] ComputeTreeHash(System.IO.Stream inputFile)
	{
		byte[][] hashes = ComputeChunkHashes(inputFile);
		return CombineHashes(hashes);
	}

	private static byte[][] ComputeChunkHashes(System.IO.Stream inputFile)
	{
		// The number of leaves is the length rounded up to whole MiB. For example, 2.5 MiB gives 3
		// leaves.
		long chunkNum = (inputFile.Length / BLOCK_SIZE);
		if ((inputFile.Length % BLOCK_SIZE) > 0)
			chunkNum++;
		// An empty stream hashes to the SHA-256 of zero bytes.
		if (chunkNum == 0)
			return new[] { ComputeSha256(new byte[0], 0) };
		byte[][] hashes = new byte[chunkNum][];
		try
		{
			byte[] buf = new byte[BLOCK_SIZE];
			int len;
			int index = 0;
			// Each Read is treated as one leaf. A short read before the end would split a chunk
			// and overflow hashes.
			while ((len = inputFile.Read(buf, 0, BLOCK_SIZE)) > 0)
			{
				hashes[index++] = ComputeSha256(buf, len);
			}
			return hashes;
		}
		finally
		{
			// The stream is rewound even on failure, so the stream must be seekable.
			inputFile.Position = 0;
		}
	}

	/// <summary>
	/// Calculate the tree hash using a set of hashes as *input*.
	/// </summary>
	/// <param name="hashes">Any hashes that were done of smaller chunks of the tree.</param>
	public static byte[] CombineHashes(byte[][] hashes)
	{
		byte[][] tree = hashes;
		// Each pass pairs adjacent nodes left to right. An odd last node moves up unhashed. For
		// example, 5 nodes become 3, then 2, then 1.
		while (tree.GetLength(0) > 1)
		{
			int newSize = tree.GetLength(0) / 2;
			if (tree.GetLength(0) % 2 != 0)
				newSize++;
			var parentNodes = new byte[newSize][];
			int j = 0;
			for (int i = 0; i < tree.GetLength(0); i = i + 2)
			{
				if ((tree.GetLength(0) - i) > 1)
				{
					var data = new byte[tree[i].Length + tree[i + 1].Length];
					System.Buffer.BlockCopy(tree[i], 0, data, 0, tree[i].Length);
					System.Buffer.BlockCopy(tree[i + 1], 0, data, tree[i].Length, tree[i + 1].Length);
					parentNodes[j] = ComputeSha256(data, data.Length);
				}
				else
				{
					parentNodes[j] = tree[i];
				}
				j++;
			}
			tree = parentNodes;
		}
		// An empty array throws here, so callers must pass at least one hash.
		return tree[0];
	}

	/// <summary>
	/// Calculate the hash of a given byte array.
	/// </summary>
	/// <param name="input">Byte array of input.</param>
	/// <param name="length">The length of data to read from the input.</param>
	/// <returns>byte[] containing the hash of the input byte array.</returns>
	public static byte[] ComputeSha256(byte[] input, int length)
	{
		// Each call gets a digest from CryptoHelper.a, and the digest is not disposed here.
		System.Security.Cryptography.SHA256 digest = CryptoHelper.CreateSha256();

		//writes a byte[] of data into the digest and calculates the resulting hash
		byte[] hashData = digest.ComputeHash(input, 0, length);
		return hashData;
	}
}
