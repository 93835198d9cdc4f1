using System;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// The strategy used when testing an archive.
	/// </summary>
	public enum TestStrategy
	{
		/// <summary>
		/// Stop at the first error.
		/// </summary>
		FindFirstError,

		/// <summary>
		/// Find all errors.
		/// </summary>
		FindAllErrors,
	}

	/// <summary>
	/// The operation in progress while testing an archive.
	/// </summary>
	public enum TestOperation
	{
		/// <summary>
		/// Setting up the test.
		/// </summary>
		Initialising,

		/// <summary>
		/// Testing an entry header.
		/// </summary>
		EntryHeader,

		/// <summary>
		/// Testing entry data.
		/// </summary>
		EntryData,

		/// <summary>
		/// An entry has been tested.
		/// </summary>
		EntryComplete,

		/// <summary>
		/// Other tests.
		/// </summary>
		MiscellaneousTests,

		/// <summary>
		/// The test is complete.
		/// </summary>
		Complete,
	}

	/// <summary>
	/// Delegate invoked to report the results of testing an archive.
	/// </summary>
	/// <param name="status">The current test status.</param>
	/// <param name="message">A message describing the result.</param>
	public delegate void ZipTestResultHandler(TestStatus status, string message);
}
