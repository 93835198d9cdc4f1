namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using global::System;
    using global::System.IO;
    using global::System.Net;
    using global::System.Threading;

    using EvteNex.ClientInterface.Conversation;


    /// <summary>
    /// Represents a request by a client to create, or to update the
    /// authorized
    /// behaviour of the topic registration control handler.
    /// </summary>
    internal class TopicControlRegistrationRequest
      : AbstractControlRegistrationRequest<TopicControlRegistrationParameters>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TopicControlRegistrationRequest"/> class.
        /// Represents a request from a client to create a registration control handler.
        /// </summary>
        /// <param name="parameters">
        /// extra parameters to pass in to the registration, such as the type of control handler.
        /// </param>
        /// <param name="cid">Conversation identifier for this request</param>
        public TopicControlRegistrationRequest(
          TopicControlRegistrationParameters parameters, ConversationId cid
          ) : base(parameters, cid)
        {
        }
    }
}
