/*
 * Holds the conversation id, topic path and update of one update-source request as an immutable
 * value, with equality, hashing and text all built from those three fields.
 */
namespace EvteNex.ClientInterface.CommandServices.Sources.Update
{
    using System.ComponentModel;

    using EvteNex.ClientInterface.Client.Content.Update;
    using EvteNex.ClientInterface.Conversation;

    class UpdateSourceUpdateRequest
    {
        public ConversationId ConversationId { get; private set; }

        public string TopicPath { get; private set; }

        public IUpdate Update { get; private set; }

        public UpdateSourceUpdateRequest(ConversationId conversationId, string topicPath, IUpdate update)
        {
            this.ConversationId = conversationId;
            this.TopicPath = topicPath;
            this.Update = update;
        }

        /// <summary>
        /// Hashes the same three fields that Equals compares, so equal requests give equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Calculate<object>(
                HashCode.INITIAL_HASH, 
                this.ConversationId, 
                this.TopicPath,
                this.Update);
        }

        /// <summary>
        /// Equal when the other object is this type (or a subtype, since the check uses as) and all
        /// three fields match by their own Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            UpdateSourceUpdateRequest request = obj as UpdateSourceUpdateRequest;
            return request != null &&
                this.ConversationId.Equals(request.ConversationId) &&
                this.TopicPath.Equals(request.TopicPath) &&
                this.Update.Equals(request.Update);
        }

        [Localizable(false)]
        public override string ToString()
        {
            // Prints the runtime type name followed by each field's own ToString in brackets.
            return string.Format("{0}[{1}, {2}, {3}]", 
                this.GetType().Name,
                this.ConversationId,
                this.TopicPath,
                this.Update);
        }
    }
}
