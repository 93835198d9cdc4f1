using System;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Control {

    /// <summary>
    /// Content of a request for removing topics.
    /// </summary>
    sealed internal class RemoveTopicsRequest
    {
        /// <summary>
        /// Gets the topic selector expression.
        /// </summary>
        public string Expression { get; }

        /// <summary>
        /// Constructs a message object representing a topic removal request.
        /// </summary>
        /// <param name="expression">The topic selector expression to be sent to the server.</param>
        /// <exception cref="ArgumentNullException">If any argument is null.</exception>
        public RemoveTopicsRequest(string expression)
        {
            // The expression is required because it is the whole wire content of the request.
            Expression = expression ?? throw new ArgumentNullException(nameof(expression));
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hash and equality both rest on Expression alone.
            return HashCode.Combine(Expression.GetHashCode());
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as RemoveTopicsRequest;

            return other != null && Expression == other.Expression;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "Expression=" + Expression;
        }
    }

    /// <summary>
    /// Content serializer for removal requests.
    /// </summary>
    sealed internal class RemoveTopicsRequestSerializer : AbstractSerializer<RemoveTopicsRequest>
    {
        /// <inheritdoc/>
        public override void Write(Stream output, RemoveTopicsRequest value)
        {
            // The wire form is a single string. ReadUnchecked reads exactly that string back, so
            // the two methods must change together.
            EncodedDataCodec.WriteString(output, value.Expression);
        }

        /// <inheritdoc/>
        protected override RemoveTopicsRequest ReadUnchecked(Stream input)
        {
            return new RemoveTopicsRequest(EncodedDataCodec.ReadString(input));
        }
    }
}
