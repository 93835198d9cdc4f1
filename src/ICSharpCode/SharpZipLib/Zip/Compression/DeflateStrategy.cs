namespace ICSharpCode.SharpZipLib.Zip.Compression
{
	/// <summary>
	/// The strategy used by the deflater.
	/// </summary>
	public enum DeflateStrategy
	{
		/// <summary>
		/// The default strategy.
		/// </summary>
		Default = 0,

		/// <summary>
		/// Strategy for filtered data.
		/// </summary>
		Filtered = 1,

		/// <summary>
		/// Huffman coding only.
		/// </summary>
		HuffmanOnly = 2,
	}
}
