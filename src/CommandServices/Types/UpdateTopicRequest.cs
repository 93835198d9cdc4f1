/*
 * Pairs a topic path with an update as an immutable value, with equality that requires the exact
 * same runtime type, and hashing over the same two fields.
 */
namespace EvteNex.ClientInterface.CommandServices.Types
{
    using EvteNex.ClientInterface.Client.Content.Update;

    class UpdateTopicRequest
    {
        public string TopicPath { get; private set; }

        public IUpdate Update { get; private set; }

        public UpdateTopicRequest(string topicPath, IUpdate update)
        {
            this.TopicPath = topicPath;
            this.Update = update;
        }

        /// <summary>
        /// string.Equals and object.Equals accept nulls, so requests with a null path or update
        /// still compare without throwing.
        /// </summary>
        protected bool Equals(UpdateTopicRequest other)
        {
            return string.Equals(this.TopicPath, other.TopicPath) && object.Equals(this.Update, other.Update);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this == obj)
            {
                return true;
            }

            // Compares runtime types exactly, so a subclass instance never equals an
            // UpdateTopicRequest.
            return obj.GetType() == typeof(UpdateTopicRequest) && this.Equals((UpdateTopicRequest)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH, this.TopicPath, this.Update);
        }

        public override string ToString()
        {
            return string.Format("{0}[{1}, {2}]", this.GetType().Name, this.TopicPath, this.Update);
        }
    }
}
