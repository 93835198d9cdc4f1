/*
 * Pairs the registration parameters of an authentication handler with the conversation identifier
 * that answers for them, and adds no state to the shared registration request base.
 */
using System;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.ControlCommon.Registration;


namespace EvteNex.ClientInterface.Authentication {
    /// <summary>
    /// An <see cref="IControlRegistrationRequest{TParameters}"/> where the
    /// parameters are <see cref="AuthenticationControlRegistrationParameters"/>.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class AuthenticationControlRegistrationRequest : AbstractControlRegistrationRequest<AuthenticationControlRegistrationParameters> {

        /// <summary>
        /// Both arguments go straight to the base constructor.
        /// </summary>
        public AuthenticationControlRegistrationRequest(AuthenticationControlRegistrationParameters parameters, ConversationId cid)
            : base(parameters, cid) {
        }
    }
}
