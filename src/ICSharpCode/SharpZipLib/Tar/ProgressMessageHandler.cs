using System;

namespace ICSharpCode.SharpZipLib.Tar
{
	/// <summary>
	/// Delegate used to report progress messages while processing a tar archive.
	/// </summary>
	/// <param name="archive">The archive being processed.</param>
	/// <param name="entry">The entry the message relates to.</param>
	/// <param name="message">The progress message.</param>
	public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
