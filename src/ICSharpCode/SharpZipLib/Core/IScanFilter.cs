namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Scanning filters support
	/// </summary>
	public interface IScanFilter
	{
		/// <summary>
		/// Test a name to see if it 'matches' the filter.
		/// </summary>
		/// <param name="name">The name to test.</param>
		/// <returns>True if the name matches, false otherwise.</returns>
		/// <remarks>Matching is not exact and can of course depend on the
		/// implementation.</remarks>
		bool IsMatch(string name);
	}
}
