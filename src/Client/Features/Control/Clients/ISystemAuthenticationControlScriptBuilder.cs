using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// A scripted control function builder adds fluent builder pattern functionality
    /// to a session channel. This builder collects client core control functions together in 
    /// a single script.
    /// </summary>
    /// <seealso cref="ISession.BasicFeature" />
    /// <seealso cref="IScriptedClientFunctionControl"/>
    [Obsolete("Use 'EvteNex.ClientInterface.Client.Features.Control.Clients.IScriptBuilder' instead. This will be removed in a future release.", false)]
    public interface ISystemAuthenticationControlScriptBuilder
    {
        /// <summary>
        /// Add a principal to the repository.
        /// </summary>
        ///<see cref="IPrincipalAuthenticationControl.AddPrincipal(string, string, IEnumerable{string}, IResponseCallback{IPrincipalEditResult})"/>
        /// <param name="name">The name of the principal.</param>
        /// <param name="password">The password of the principal or null indicating none.</param>
        /// <param name="roles">The roles of the principal.</param>
        /// <returns> This builder </returns>
        ISystemAuthenticationControlScriptBuilder AddPrincipal(string name, string password, IEnumerable<string> roles);

        /// <summary>
        /// Set the password of a named principal.
        /// </summary>
        /// <see cref="IPrincipalAuthenticationControl.SetPassword(string, string, IResponseCallback{IPrincipalEditResult})"/>
        /// <param name="principal">The principal.</param>
        /// <param name="password">The new password of the principal or null indicating none.</param>
        /// <returns> This builder </returns>
        ISystemAuthenticationControlScriptBuilder SetPassword(string principal, string password);

        /// <summary>
        /// Verify the principal password.
        /// </summary>
        /// <see cref="IPrincipalAuthenticationControl.VerifyPassword"/>
        /// <param name="principal">The principal.</param>
        /// <param name="password">The password to test of the principal.</param>
        /// <returns> This builder </returns>
        ISystemAuthenticationControlScriptBuilder VerifyPassword(string principal, string password);

        /// <summary>
        /// Change the roles of the named principal to those specified.
        /// </summary>
        /// <see cref="IPrincipalAuthenticationControl.SetPassword(string, string, IResponseCallback{IPrincipalEditResult})"/>
        /// <param name="principal">The principal.</param>
        /// <param name="roles">The new roles of the principal or null indicating none.</param>
        /// <returns> This builder </returns>
        ISystemAuthenticationControlScriptBuilder AssignRoles(string principal, IEnumerable<string> roles);

        /// <summary>
        /// Remove the named principal from the principal repository.
        /// </summary>
        /// <see cref="IPrincipalAuthenticationControl.RemovePrincipal(string, EvteNex.ClientInterface.Client.Proto.IResponseCallback{IPrincipalEditResult})"/>
        /// <param name="principal">The principal.</param>
        /// <returns> This builder </returns>
        ISystemAuthenticationControlScriptBuilder RemovePrincipal(string principal);

        /// <summary>
        /// Set the anonymous fallback authentication to allow the given roles.
        /// </summary>
        /// <see cref="IAnonymousAuthenticationControl.AllowAnonymousConnections(IEnumerable{string})"/>
        /// <param name="roles">The roles.</param>
        /// <returns> This builder </returns>
        ISystemAuthenticationControlScriptBuilder AllowAnonymousConnections(IEnumerable<string> roles);

        /// <summary>
        /// Set the anonymous fallback authentication to deny.
        /// </summary>
        /// <see cref="IAnonymousAuthenticationControl.DenyAnonymousConnections"/>
        /// <returns> This builder </returns>
        ISystemAuthenticationControlScriptBuilder DenyAnonymousConnections();

        /// <summary>
        /// Set the anonymous fallback authentication to abstain.
        /// </summary>
        /// <see cref="IAnonymousAuthenticationControl.AbstainAnonymousConnections"/>
        /// <returns> This builder </returns>
        ISystemAuthenticationControlScriptBuilder AbstainAnonymousConnections();

        /// <summary>
        /// Convenience function for generating the scripted control output to send to the server.
        /// The scripts are also sent to any transfer recipients.
        /// </summary>
        /// <returns>The string for the control script.</returns>
        [Obsolete("Use 'ToScript()' instead. This will be removed in a future release.", false)]
        string Script();

        /// <summary>
        /// Generates the scripted control output to send to the server.
        /// </summary>
        /// <returns>The string for the control script.</returns>
        string ToScript();
    }
}
