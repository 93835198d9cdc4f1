using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// Encapsulates the complete system authentication configuration.
    /// </summary>
    public interface ISystemAuthenticationConfiguration
    {
        /// <summary>
        /// Gets the principals defined in the configuration.
        /// </summary>
        /// <returns>the collection of principals.</returns>
        IReadOnlyCollection<ISystemPrincipal> Principals { get; }

        /// <summary>
        /// Gets the anonymous connection action. 
        /// Decides what to do if an anonymous connection occurs: allow or deny the connection, or abstain.
        /// Abstain mean check the configured <seealso cref="IControlAuthenticator"/>.
        /// </summary>
        /// <returns>the anonymous connection action.</returns>
        AnonymousConnectionAction AnonymousAction { get; }

        /// <summary>
        /// Gets the roles to assign if the anonymous connection is allowed,
        /// otherwise can be <c>null</c> or empty if the anonymous connection
        /// action is <code>DENY</code> or <code>ABSTAIN</code>.
        /// </summary>
        /// <returns>the collection of roles for anonymous sessions.</returns>
        IReadOnlyCollection<string> RolesForAnonymousSessions { get; }

        /// <summary>
        /// Gets the client proposed properties which the server will
        /// allow to be specified by the client.
        /// <para>
        /// Client proposed properties are values provided to the server by a
        /// client during authentication. The value of the property is validated
        /// using a <seealso cref="ISessionPropertyValidation"/>, and if found to be invalid
        /// then authentication will fail with the client receiving a notification.
        /// Note that authentication can only fail for client proposed session properties,
        /// because a listener cannot know about this particular client session before
        /// opening it.
        /// </para>
        /// </summary>
        /// <returns>The mapping of client proposed properties to validation agents.</returns>
        IReadOnlyDictionary<string, ISessionPropertyValidation> TrustedClientProposedProperties { get; }

    }
}
