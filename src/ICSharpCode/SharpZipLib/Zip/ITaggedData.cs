namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Tagged data held in an extra data block.
	/// </summary>
	public interface ITaggedData
	{
		/// <summary>
		/// The tag of this data.
		/// </summary>
		short TagID { get; }

		/// <summary>
		/// Set the data from a buffer.
		/// </summary>
		/// <param name="data">The buffer.</param>
		/// <param name="offset">The offset of the data.</param>
		/// <param name="count">The number of bytes.</param>
		void SetData(byte[] data, int offset, int count);

		/// <summary>
		/// Get the data.
		/// </summary>
		/// <returns>The data bytes.</returns>
		byte[] GetData();
	}

	/// <summary>
	/// Creates tagged data instances.
	/// </summary>
	internal interface ITaggedDataFactory
	{
		/// <summary>
		/// Create tagged data for a tag.
		/// </summary>
		/// <param name="tag">The tag.</param>
		/// <param name="data">The buffer.</param>
		/// <param name="offset">The offset of the data.</param>
		/// <param name="count">The number of bytes.</param>
		/// <returns>The tagged data.</returns>
		ITaggedData Create(short tag, byte[] data, int offset, int count);
	}
}
