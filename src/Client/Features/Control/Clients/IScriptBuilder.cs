using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This class encapsulates the definition of a System Authentication
    /// configuration. This configuration is used to configure the definition of
    /// principals, anonymous access, and client session property
    /// validation.
    /// <para>
    /// This class should not be instantiated directly, instead the
    /// <see cref="ISystemAuthenticationConfiguration.BuildScript"/> method should be used to obtain a new
    /// builder instance.
    /// </para>
    /// </summary>
    public interface IScriptBuilder
    {
        /// <summary>
        /// Adds a new principal with the specified name, password and role set.
        /// It is an error for this to be an existing principal (see
        /// <see cref="IClientControl"/>).
        /// </summary>
        ///  <param name="name">the name of the principal.</param>
        ///  <param name="password">the password for the principal.</param>
        ///  <param name="roles">
        ///  the collection of roles for the principal.
        ///  Note that this can be an empty collection.
        ///  </param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder AddPrincipal(string name, string password, IEnumerable<string> roles);

        /// <summary>
        /// Adds a new principal with the specified name, password, role set, and
        /// optional lock principal. It is an error for this to be an existing
        /// principal (see <see cref="IClientControl"/>).
        /// </summary>
        /// <param name="name">the name of the principal.</param>
        /// <param name="password">the password for the principal.</param>
        /// <param name="roles">the collection of roles for the principal.</param>
        /// <param name="lockingPrincipal">
        /// the name of the principal that owns the principal lock.
        /// Note that this principal will not be able to login or connect, so this name should either be empty
        /// or a value for an existing principal.
        /// </param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder AddPrincipal(string name, string password, IEnumerable<string> roles, string lockingPrincipal);

        /// <summary>
        /// Se the password for the named principal.
        /// </summary>
        /// <param name="principal">the name of the principal to update the password of.</param>
        /// <param name="password">the new password for the principal.</param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder SetPassword(string principal, string password);

        /// <summary>
        /// This method asserts that the supplied password was correct for the named
        /// principal. This allows the script to be able to fail in the event that a
        /// user has connected in between other requests from the ControlClient to
        /// the server. It is recommended that all script action that changes a
        /// user's password in some way uses this method at the start of the script
        /// (prepend) that verifies the current password before changing it.
        ///
        /// Note that the validation is also subject to any lockouts to which the principal has
        /// been subjected, or lockouts on authentication from a remote server connection ip
        /// address or credentials.
        /// </summary>
        /// <param name="principal">the name of the principal to verify the password of.</param>
        /// <param name="password">the password to verify.</param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder VerifyPassword(string principal, string password);

        /// <summary>
        /// This method sets the role configuration for the named principal. The set of roles for the
        /// principal will be replaced with the supplied <tt>roles</tt> collection.
        /// </summary>
        /// <param name="principal">the principal name.</param>
        /// <param name="roles">the new roles collection to assign. Note that it is legal for the collection to be empty.</param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder AssignRoles(string principal, IEnumerable<string> roles);

        /// <summary>
        /// This method removes a principal from the principal configuration.
        /// </summary>
        /// <param name="principal">the name of the principal to remove.</param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder RemovePrincipal(string principal);

        /// <summary>
        /// This method sets the system authentication configuration to allow
        /// anonymous connections and to assign them the supplied roles.
        /// </summary>
        /// <param name="roles">the roles to assign to any newly created sessions with anonymous principals.</param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder AllowAnonymousConnections(IEnumerable<string> roles);

        /// <summary>
        /// This method sets the system authentication configuration to deny
        /// anonymous connections.
        /// </summary>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder DenyAnonymousConnections();

        /// <summary>
        /// This method sets the system authentication configuration to neither allow
        /// anonymous connections nor deny them, and instead to abstain, which
        /// allows the system to call any configured control client authentication
        /// handler.
        /// </summary>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder AbstainAnonymousConnections();

        /// <summary>
        /// This method configures the system that all client session values for the named property are allowed to
        /// be any of those values in the supplied collection.
        /// </summary>
        /// <param name="propertyName">the name of the session property</param>
        /// <param name="allowedValues">the collection of allowed values.</param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder TrustClientProposedPropertyIn(string propertyName,
            IEnumerable<string> allowedValues);

        /// <summary>
        /// This method configures the system that all client session values for the
        /// named property are allowed to be any value that matches the supplied regular expression.
        /// </summary>
        /// <param name="propertyName">the name of the session property</param>
        /// <param name="regex">the regular expression for matching the client proposed property.</param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder TrustClientProposedPropertyMatches(string propertyName, string regex);

        /// <summary>
        ///     This method configures the system to ignore all client session values for the named session property, whatever they may be.
        /// </summary>
        /// <param name="propertyName">the name of the session property.</param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder IgnoreClientProposedProperty(string propertyName);

        /// <summary>
        /// This method appends another script to this one.
        /// </summary>
        /// <param name="other">the other script builder to append.</param>
        /// <returns>this instance of the builder.</returns>
        IScriptBuilder Append(IScriptBuilder other);

        /// <summary>
        /// Renders this script into it's String representation.
        /// </summary>
        /// <returns>the string.</returns>
        string ToScript();
    }
}
