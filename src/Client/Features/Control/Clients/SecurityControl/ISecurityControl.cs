namespace EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl
{
    using System;

    /// <summary>
    /// The feature that allows a session to read and update the security store of the server,
    /// which holds the roles and the permissions they grant.
    /// </summary>
    /// <remarks>
    /// The store is updated with a command script, built with <see cref="ScriptBuilder"/> and
    /// sent with <see cref="ISecurityStoreFeature.UpdateStore(string, IUpdateStoreCallback)"/>.
    /// </remarks>
    public interface ISecurityControl : ISecurityStoreFeature
    {
        /// <summary>
        /// Reads the security store.
        /// </summary>
        /// <param name="callback">The callback that receives the configuration.</param>
        /// <exception cref="ArgumentNullException"><c>callback</c> is <c>null</c>.</exception>
        void GetSecurity(IConfigurationCallback callback);

        /// <summary>
        /// Reads the security store.
        /// </summary>
        /// <typeparam name="TC">The type of the context.</typeparam>
        /// <param name="context">The context passed to the callback.</param>
        /// <param name="callback">The callback that receives the configuration.</param>
        /// <exception cref="ArgumentNullException"><c>callback</c> is <c>null</c>.</exception>
        void GetSecurity<TC>(TC context, IConfigurationContextCallback<TC> callback);

        /// <summary>
        /// Returns an empty builder of command scripts for the security store.
        /// </summary>
        /// <returns>The script builder.</returns>
        IScriptBuilder ScriptBuilder();
    }
}
