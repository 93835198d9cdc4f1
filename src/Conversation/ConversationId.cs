using System;

namespace EvteNex.ClientInterface.Conversation
{
    internal sealed class ConversationId
    {
        /// <summary>
        /// Id zero marks an exchange that expects no reply. Create never returns it, since it
        /// increments before returning, so with the default start the first id is 1.
        /// </summary>
        public static readonly ConversationId ONE_WAY = new ConversationId(0L);

        [Obsolete("This is only used for legacy messages.")]
        public static ConversationId FromStringRepresentation(string identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }
            long id;
            try
            {
                // Leading or trailing garbage gives a FormatException, and a value outside the
                // long range gives an OverflowException. Both are turned into ArgumentException so
                // callers handle a single type.
                id = Convert.ToInt64(identifier);
                return new ConversationId(id);
            }
            catch (FormatException e)
            {
                throw new ArgumentException("Not a conversation id: " + identifier + ".", "identifier", e);
            }
            catch (OverflowException e)
            {
                throw new ArgumentException("Not a conversation id: " + identifier + ".", "identifier", e);
            }
        }

        /// <summary>
        /// Returns the ID of a conversation.
        /// </summary>
        public long Id { get; }

        /// <summary>
        /// Constructs a new conversation identifier.
        /// </summary>
        /// <param name="id">The integer identifier for this conversation.</param>
        public ConversationId(long id)
        {
            Id = id;
        }


        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            // A null or non-ConversationId object gives a null id, and null never equals a long,
            // so the result is false.
            return (obj as ConversationId)?.Id == Id;
        }

        public override string ToString()
        {
            return string.Format("<{0}>", Id);
        }

        /// <summary>
        /// Returns a string representation of this identifier that can be serialized
        /// and transmitted.
        /// </summary>
        /// <returns>A string representation of this identifier.</returns>
        [Obsolete("This is only used for legacy messages.")]
        public string ToStringRepresentation()
        {
            return Id.ToString();
        }
    }
}
