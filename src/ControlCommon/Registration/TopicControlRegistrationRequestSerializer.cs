namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::System.Threading;

    using EvteNex.ClientInterface.Conversation;


    /// <summary>
    /// Serializes and deserializes an <see cref="TopicControlRegistrationRequest"/> to and from a
    /// <see cref="Stream"/>
    /// </summary>
    internal class TopicControlRegistrationRequestSerializer
      : AbstractControlRegistrationRequestSerializer
      <TopicControlRegistrationRequest, TopicControlRegistrationParameters>
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TopicControlRegistrationRequestSerializer"/> class.
        /// </summary>
        /// <param name="parametersSerializer">
        /// An instance of <see cref="TopicControlRegistrationParametersSerializer"/>.
        /// </param>
        /// <param name="conversationIdSerializer">
        /// An instance of
        /// <see cref="EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerializer"/>.
        /// </param>
        public TopicControlRegistrationRequestSerializer(
          TopicControlRegistrationParametersSerializer parametersSerializer,
          EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerializer conversationIdSerializer
          ) : base(parametersSerializer, conversationIdSerializer)
        {
        }

        /// <summary>
        /// Complete the read from with the conversation ID.
        /// </summary>
        protected override TopicControlRegistrationRequest CompleteRead(
          Stream input, TopicControlRegistrationParameters key, ConversationId cid
          )
        {
            // The base serializer has already read the parameters (passed in as key) and the
            // conversation ID. Nothing more is read from the input, so this request carries no
            // fields of its own. A field added to the request would have to be read here, after
            // those two, in the order it is written.
            return new TopicControlRegistrationRequest(key, cid);
        }
    }
}
