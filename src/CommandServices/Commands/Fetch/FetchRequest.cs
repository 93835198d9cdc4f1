using System;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.DiffusionCore;
using System.IO;
using EvteNex.ClientInterface.CommandServices.Serialisers;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Fetch
{
    /// <summary>
    /// Request to fetch the topics selected by a topic selector.
    /// </summary>
    internal class FetchRequest
    {
        /// <summary>
        /// Initializes a new instance of <see cref="FetchRequest"/>.
        /// </summary>
        /// <param name="selector">
        /// The topic selector
        /// </param>
        /// <param name="conversationId">
        /// The Conversation ID
        /// </param>
        public FetchRequest(IInternalTopicSelector selector, ConversationId conversationId)
        {
            Selector = selector;
            ConversationId = conversationId;
        }


        /// <summary>
        /// The ConversationID
        /// </summary>
        public ConversationId ConversationId { get; private set; }

        /// <summary>
        /// The topic selector
        /// </summary>
        public IInternalTopicSelector Selector { get; private set; }

        /// <see cref="object.GetHashCode()"/>
        public override int GetHashCode()
        {
            // Hash uses selector and conversation ID, the fields compared in Equals.
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH, Selector, ConversationId);
        }

        /// <see cref="object.Equals(object)"/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var o = obj as FetchRequest;
            // Both fields are dereferenced, so a null ConversationId or Selector makes Equals
            // throw rather than return false.
            return o != null
                && ConversationId.Equals(o.ConversationId)
                && Selector.Equals(o.Selector);
        }

        /// <summary>
        /// <see cref="object.ToString()" />
        /// </summary>
        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            return string.Format("{0} : {1} : {2}", GetType().Name, Selector, ConversationId);
        }
    }

    /// <summary>
    /// Handles serialisation of <see cref="FetchRequest"/> instances.
    /// </summary>
    internal class FetchRequestSerialiser
        : AbstractSerialiser<FetchRequest>
    {
        /// <summary>
        /// Serialiser for <see cref="ConversationId"/>s.
        /// </summary>
        private readonly EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser theIdSerialiser;

        /// <summary>
        /// Serialiser for <see cref="IInternalTopicSelector"/>s.
        /// </summary>
        private readonly TopicSelectorSerialiser theTopicSelectorSerialiser;

        /// <summary>
        /// Construct an instance of <see cref="FetchRequestSerialiser"/>.
        /// </summary>
        /// <param name="selectorSerialiser">
        /// Serialiser for <see cref="IInternalTopicSelector"/>s.
        /// </param>
        /// <param name="idSerialiser">
        /// Serialiser for <see cref="ConversationId"/>s.
        /// </param>
        public FetchRequestSerialiser(TopicSelectorSerialiser selectorSerialiser,
            EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser idSerialiser)
        {
            theTopicSelectorSerialiser = selectorSerialiser;
            theIdSerialiser = idSerialiser;
        }

        /// <inheritdoc />
        protected override FetchRequest ReadUnchecked(Stream input)
        {
            // The selector comes first and the conversation ID second, matching Write below; the
            // read method sits above the write here but the field order is the same.
            IInternalTopicSelector selector = theTopicSelectorSerialiser.Read(input);
            ConversationId conversationId = theIdSerialiser.Read(input);

            return new FetchRequest(selector, conversationId);
        }

        /// <inheritdoc />
        public override void Write(Stream output, FetchRequest value)
        {
            // Wire order: selector expression, then conversation ID.
            theTopicSelectorSerialiser.Write(output, value.Selector);
            theIdSerialiser.Write(output, value.ConversationId);
        }
    }
}
