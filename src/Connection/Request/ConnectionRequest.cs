/*
 * Carries the values a client proposes when it opens a new connection: capabilities, principal,
 * credentials, session properties and reconnection timeout.
 */
using System;
using System.Collections.Generic;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Connection.Request
{
	/// <summary>
	/// As a ref struct it lives only on the stack, and it cannot be boxed, stored in a class field
	/// or captured by a lambda.
	/// </summary>
	internal readonly ref struct ConnectionRequest
	{
		public ConnectionCapabilities Capabilities { get; }

		public int ReconnectionTimeout { get; }

		public string Principal { get; }

		public ICredentials Credentials { get; }

		public IReadOnlyDictionary<string,string> ProposedProperties { get; }

		public ConnectionRequest(
			ConnectionCapabilities capabilities,
			string principal,
			ICredentials credentials,
			IReadOnlyDictionary<string,string> proposedProperties,
			int reconnectionTimeout)
		{
			Capabilities = capabilities;
			// Principal, credentials and properties must be non-null; capabilities and the timeout
			// are stored as given, with no range checks.
			Principal = principal ?? throw new ArgumentNullException(nameof(principal));
			Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
			ProposedProperties = proposedProperties ?? throw new ArgumentNullException(nameof(proposedProperties));
			ReconnectionTimeout = reconnectionTimeout;
		}

		public override string ToString()
		{
			// ProposedProperties are left out of the text form.
			return
				$"Capabilities={Capabilities}, " +
				$"Principal={Principal}, " +
				$"Credentials={Credentials}, " +
				$"ReconnectionTimeout={ReconnectionTimeout}";
		}
	}
}
