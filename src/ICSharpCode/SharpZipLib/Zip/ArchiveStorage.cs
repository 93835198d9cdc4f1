using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// How an archive is updated.
	/// </summary>
	public enum FileUpdateMode
	{
		/// <summary>
		/// Updates are written to a temporary copy first.
		/// </summary>
		Safe,

		/// <summary>
		/// Updates are written to the archive directly.
		/// </summary>
		Direct,
	}

	/// <summary>
	/// Storage used while updating an archive.
	/// </summary>
	public interface IArchiveStorage
	{
		/// <summary>
		/// The update mode of this storage.
		/// </summary>
		FileUpdateMode UpdateMode { get; }

		/// <summary>
		/// Get a stream for temporary output.
		/// </summary>
		/// <returns>The temporary output stream.</returns>
		Stream GetTemporaryOutput();

		/// <summary>
		/// Turn the temporary output into the final archive.
		/// </summary>
		/// <returns>A stream on the final archive.</returns>
		Stream ConvertTemporaryToFinal();

		/// <summary>
		/// Make a temporary copy of a stream.
		/// </summary>
		/// <param name="stream">The stream to copy.</param>
		/// <returns>The copy.</returns>
		Stream MakeTemporaryCopy(Stream stream);

		/// <summary>
		/// Open a stream for direct update.
		/// </summary>
		/// <param name="stream">The current stream.</param>
		/// <returns>A stream that can be updated directly.</returns>
		Stream OpenForDirectUpdate(Stream stream);

		/// <summary>
		/// Release the storage.
		/// </summary>
		void Dispose();
	}
}
