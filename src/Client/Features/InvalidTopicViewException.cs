using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features
{
	/// <summary>
	/// Thrown if the topic view creation fails due to invalid 
	/// topic view expression or partial topic paths.
	/// </summary>
	/// <seealso cref="IErrorReport" />
	/// <seealso cref="ITopics.AddTopicViewAsync(string)"/>
	public class InvalidTopicViewException : SessionException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">The exception message</param>
		/// <param name="reports">The error reports</param>
		/// <returns>A new invalid topic view exception</returns>
		public InvalidTopicViewException(
			string message,
			IReadOnlyCollection<IErrorReport> reports)
			: base(message)
		{
			// Reports are stored as the given reference without a null check, so this may be null.
			this.Reports = reports;
		}

		/// <summary>
		/// Gets a collection of reports about the invalid topic views.
		/// </summary>
		/// <returns>A collection of error reports.</returns>
		public IReadOnlyCollection<IErrorReport> Reports { get; }
	}
}
