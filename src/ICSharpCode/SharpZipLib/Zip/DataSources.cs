using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// A source of data that does not depend on the entry.
	/// </summary>
	public interface IStaticDataSource
	{
		/// <summary>
		/// Get the source stream.
		/// </summary>
		/// <returns>The stream holding the data.</returns>
		Stream GetSource();
	}

	/// <summary>
	/// A source of data supplied per entry.
	/// </summary>
	public interface IDynamicDataSource
	{
		/// <summary>
		/// Get the source stream for an entry.
		/// </summary>
		/// <param name="entry">The entry.</param>
		/// <param name="name">The name of the data.</param>
		/// <returns>The stream holding the data.</returns>
		Stream GetSource(ZipEntry entry, string name);
	}
}
