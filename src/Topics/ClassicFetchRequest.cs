using System;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// The <see cref="ClassicFetchRequest"/> class.
    ///
    /// <para>
    /// Decapsulates a request for fetching topic information that has been
    /// received by the client.
    /// </para>
    /// </summary>
    /// <remarks>
    /// INTERNAL: Will be removed in future release.
    /// </remarks>
    [Obsolete("INTERNAL: Will be removed in future release.")]
    internal sealed class ClassicFetchRequest
    {
        /// <summary>
        /// Gets the selector expression for this request.
        /// </summary>
        public string SelectorExpression { get; }

        /// <summary>
        /// Gets the conversation ID.
        /// </summary>
        public ConversationId ConversationId { get; }

        /// <summary>
        /// Initializes a new instance of the<see cref="ClassicFetchRequest"/> class.
        /// </summary>
        /// <param name="selectorExpression">
        /// Selector expression. Must not be <see langword="null"/>.
        /// </param>
        /// <param name="conversationId">
        /// Conversation ID. Must not be <see langword="null"/>.
        /// </param>
        public ClassicFetchRequest(string selectorExpression, ConversationId conversationId)
        {
            // Both fields are non-null after construction, so GetHashCode and Equals can use them
            // without null checks.
            this.SelectorExpression = selectorExpression ?? throw new ArgumentNullException(nameof(selectorExpression));
            this.ConversationId = conversationId ?? throw new ArgumentNullException(nameof(conversationId));
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The hash uses the same two fields as Equals, so equal requests get equal hashes.
            return HashCode.Combine(SelectorExpression.GetHashCode(), ConversationId.GetHashCode());
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Here "==" compares references, because the class defines no operator. Selector
            // expressions are compared by ordinal string equality.
            return this == obj || (obj is ClassicFetchRequest other
                && this.ConversationId.Equals(other.ConversationId)
                && this.SelectorExpression == other.SelectorExpression);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"ConversationId={ConversationId}, SelectorExpression={SelectorExpression}";
        }
    }
}
