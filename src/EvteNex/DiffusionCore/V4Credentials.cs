using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.DiffusionCore
{
	/// <summary>
	/// The principal and credentials a session connects with.
	/// </summary>
	internal sealed class V4Credentials
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="userName">The principal.</param>
		/// <param name="credentials">The credentials.</param>
		public V4Credentials(string userName, ICredentials credentials)
		{
			UserName = userName;
			Credentials = credentials;
		}

		/// <summary>
		/// The principal.
		/// </summary>
		public string UserName { get; }

		/// <summary>
		/// The credentials.
		/// </summary>
		public ICredentials Credentials { get; }
	}
}
