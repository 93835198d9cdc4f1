namespace EvteNex.ClientInterface.Connection
{
    using System.Collections.Generic;
    using DiffusionCore.Client.Types;

    /// <summary>
    /// Simple data object with the properties associated with the details of a connection request.
    /// </summary>
    /// <since>5.8</since>
    internal readonly ref struct ConnectionRequest
    {
        /// <summary>
        /// The partially-qualified name of the principal requesting to open the session. Subsequent renewals to the session are asserted back to this value.
        /// </summary>
        public string Principal { get; }
        
        /// <summary>
        /// Gets the credentials supplied for the principal.
        /// </summary>
        public ICredentials Credentials { get; }

        /// <summary>
        /// Gets the issued properties transmitted during the connection process.
        /// </summary>
        /// <since>5.8</since>
        public IReadOnlyDictionary<string, string> Properties { get; }

        /// <summary>
        /// Constructs a connection request object based on external elements.
        /// </summary>
        /// <param name="principal">The proposed principal name.</param>
        /// <param name="credentials">The credentials to identify the <code>principal</code> is as it claims.</param>
        /// <param name="properties">Client-specific properties.</param>
        public ConnectionRequest(string principal, ICredentials credentials, IReadOnlyDictionary<string, string> properties)
        {
            // None of the values are checked here, so nulls pass straight through.
            this.Principal = principal;
            this.Credentials = credentials;
            this.Properties = properties;
        }
    }
}
