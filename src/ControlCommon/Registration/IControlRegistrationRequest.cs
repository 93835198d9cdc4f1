using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    /// <summary>
    ///     A request to register a control handler.
    /// </summary>
    /// <typeparam name="TK">The registration parameters type.</typeparam>
    internal interface IControlRegistrationRequest<out TK> where TK : ControlRegistrationParameters
    {
        /// <summary>
        ///     Gets the registration parameters.
        /// </summary>
        TK Parameters { get; }

        /// <summary>
        ///     Gets the conversation id.
        /// </summary>
        ConversationId ConversationId { get; }
    }
}
