namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    using System;

    using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;

    /// <summary>
    /// The feature that allows a session to read and update the system authentication store of
    /// the server, which holds the principals, their passwords and roles, and the treatment of
    /// anonymous connections.
    /// </summary>
    public interface ISystemAuthenticationControl : ISecurityStoreFeature
    {
        /// <summary>
        /// Reads the system authentication store.
        /// </summary>
        /// <param name="callback">The callback that receives the configuration.</param>
        /// <exception cref="ArgumentNullException"><c>callback</c> is <c>null</c>.</exception>
        void GetSystemAuthentication(IConfigurationCallback callback);

        /// <summary>
        /// Reads the system authentication store.
        /// </summary>
        /// <typeparam name="TC">The type of the context.</typeparam>
        /// <param name="context">The context passed to the callback.</param>
        /// <param name="callback">The callback that receives the configuration.</param>
        /// <exception cref="ArgumentNullException"><c>callback</c> is <c>null</c>.</exception>
        void GetSystemAuthentication<TC>(TC context, IConfigurationContextCallback<TC> callback);

        /// <summary>
        /// Sends a command script to update the system authentication store. An empty script
        /// succeeds at once, without a request to the server.
        /// </summary>
        /// <param name="commandScript">The command script.</param>
        /// <param name="callback">The callback told of the outcome.</param>
        /// <exception cref="ArgumentNullException"><c>commandScript</c> or <c>callback</c> is <c>null</c>.</exception>
        void UpdateSystemAuthentication(string commandScript, IUpdateStoreCallback callback);

        /// <summary>
        /// Sends a command script to update the system authentication store. An empty script
        /// succeeds at once, without a request to the server.
        /// </summary>
        /// <typeparam name="TC">The type of the context.</typeparam>
        /// <param name="commandScript">The command script.</param>
        /// <param name="context">The context passed to the callback.</param>
        /// <param name="callback">The callback told of the outcome.</param>
        /// <exception cref="ArgumentNullException"><c>commandScript</c> or <c>callback</c> is <c>null</c>.</exception>
        void UpdateSystemAuthentication<TC>(string commandScript, TC context, IUpdateStoreContextCallback<TC> callback);

        /// <summary>
        /// Returns an empty builder of command scripts for the system authentication store.
        /// </summary>
        /// <returns>The script builder.</returns>
        ISystemAuthenticationControlScriptBuilder ScriptBuilder();
    }
}
