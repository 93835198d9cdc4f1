using System;
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.ClientInterface.ControlCommon.Registration;


namespace EvteNex.ClientInterface.Authentication {
    /// <summary>
    /// A <see cref="IRequestSerializer{TRequest}"/> for
    /// <see cref="AuthenticationControlRegistrationRequest"/> objects.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class AuthenticationControlRegistrationRequestSerializer
        : AbstractControlRegistrationRequestSerializer<AuthenticationControlRegistrationRequest, AuthenticationControlRegistrationParameters> {

        /// <summary>
        /// Construct an instance that will make use of the two supplied
        /// <see cref="ISerializer{TValue}"/> instances that will read and write
        /// the parameters and the <see cref="ConversationId"/> as part of the
        /// registration request.
        /// </summary>
        /// <param name="parametersSerializer">
        /// The <see cref="ISerializer{TValue}"/> to serialize and deserialize
        /// the parameters; must not be <code>null</code>
        /// </param>
        /// <param name="conversationIdSerializer">
        /// The <see cref="ISerializer{TValue}"/> to serialize and deserialize
        /// the <see cref="ConversationId"/>; must not be <code>null</code>.
        /// </param>
        public AuthenticationControlRegistrationRequestSerializer(
                AuthenticationControlRegistrationParametersSerializer parametersSerializer,
                ConversationIdSerializer conversationIdSerializer)
            : base(parametersSerializer, conversationIdSerializer) {
        }

        /// <summary>
        /// The base has already read the parameters and the conversation id. Nothing follows them,
        /// so this method reads nothing more from the input.
        /// </summary>
        protected override AuthenticationControlRegistrationRequest CompleteRead(
                Stream input,
                AuthenticationControlRegistrationParameters key, ConversationId cid) {
            return new AuthenticationControlRegistrationRequest(key, cid);
        }
    }
}
