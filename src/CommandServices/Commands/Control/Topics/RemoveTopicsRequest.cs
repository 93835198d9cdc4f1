using System;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Request to remove topics based on their selector.
    /// </summary>
    internal class RemoveTopicsRequest
    {
        /// <summary>
        /// The topic selector that selects the topics to be removed.
        /// </summary>
        public ITopicSelector TopicSelector
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RemoveTopicsRequest"/>.
        /// </summary>
        /// <param name="topicSelector">
        /// The topic selector used by the target server channel.
        /// </param>
        public RemoveTopicsRequest(ITopicSelector topicSelector)
        {
            TopicSelector = topicSelector;
        }

        /// <see cref="object.GetHashCode()"/>
        public override int GetHashCode()
        {
            return HashCode.Calculate(HashCode.INITIAL_HASH, TopicSelector);
        }

        /// <see cref="object.Equals(object)"/>
        public override bool Equals(object obj)
        {
            // Exact type match is required, so a subclass never equals a base instance.
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }
            var request = obj as RemoveTopicsRequest;
            // The selector is dereferenced, so a null selector makes Equals throw.
            return request != null && TopicSelector.Equals(request.TopicSelector);
        }

        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            var content = new System.Text.StringBuilder("Remove topics: ");
            content.Append(TopicSelector);
            return content.ToString();
        }
    }

    /// <summary>
    /// Handles serialisation of <see cref="RemoveTopicsRequest"/> instances.
    /// </summary>
    internal class RemoveTopicsRequestSerialiser
        : AbstractSerialiser<RemoveTopicsRequest>
    {
        /// <summary>
        /// A topic selector parser.
        /// </summary>
        private readonly ITopicSelectorParser theTopicSelectorParser;

        /// <summary>
        /// Construct a new instance of <see cref="RemoveTopicsRequestSerialiser"/>.
        /// </summary>
        /// <param name="topicSelectorParser">
        /// The topic selector parser.
        /// </param>
        public RemoveTopicsRequestSerialiser(ITopicSelectorParser topicSelectorParser)
        {
            theTopicSelectorParser = topicSelectorParser;
        }

        #region IPushSerialiser implementation

        /// <see cref="AbstractSerialiser{T}.Write"/>
        /// <exception cref="IOException">
        /// If there's an problem writing to the given output.
        /// </exception>
        public override void Write(Stream output, RemoveTopicsRequest value)
        {
            var topicSelector = value.TopicSelector;
            // Only the expression text is sent; the reader re-parses it with its own parser.
            EncodedDataCodec.WriteString(output, topicSelector.Expression);
        }

        /// <see cref="AbstractSerialiser{T}.ReadUnchecked(Stream)"/>
        /// <exception cref="IOException">
        /// If there's an problem reading from the given input.
        /// </exception>
        protected override RemoveTopicsRequest ReadUnchecked(Stream input)
        {
            var topicSelector = EncodedDataCodec.ReadString(input);
            // Parsing happens during the read, so an expression the parser rejects fails the whole
            // read.
            return new RemoveTopicsRequest(theTopicSelectorParser.Parse(topicSelector));
        }

        #endregion
    }
}
