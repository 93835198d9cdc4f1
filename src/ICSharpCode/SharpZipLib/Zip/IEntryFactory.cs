using ICSharpCode.SharpZipLib.Core;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Creates zip entries for files and directories.
	/// </summary>
	public interface IEntryFactory
	{
		/// <summary>
		/// Create an entry for a file.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <returns>The new entry.</returns>
		ZipEntry MakeFileEntry(string fileName);

		/// <summary>
		/// Create an entry for a file.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <param name="useFileSystem">Whether to read details from the file system.</param>
		/// <returns>The new entry.</returns>
		ZipEntry MakeFileEntry(string fileName, bool useFileSystem);

		/// <summary>
		/// Create an entry for a directory.
		/// </summary>
		/// <param name="directoryName">The directory name.</param>
		/// <returns>The new entry.</returns>
		ZipEntry MakeDirectoryEntry(string directoryName);

		/// <summary>
		/// Create an entry for a directory.
		/// </summary>
		/// <param name="directoryName">The directory name.</param>
		/// <param name="useFileSystem">Whether to read details from the file system.</param>
		/// <returns>The new entry.</returns>
		ZipEntry MakeDirectoryEntry(string directoryName, bool useFileSystem);

		/// <summary>
		/// The transform applied to entry names.
		/// </summary>
		INameTransform NameTransform { get; set; }
	}
}
