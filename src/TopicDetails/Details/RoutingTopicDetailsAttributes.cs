/*
 * Routing topic attributes: the shared base attributes plus a handler name, which is included in
 * equality and the text form.
 */
namespace EvteNex.ClientInterface.TopicDetails.Details
{

    using System;
    using System.ComponentModel;
    using System.Text;
    using EvteNex.ClientInterface.Client.Topics;

    internal class RoutingTopicDetailsAttributes : TopicDetailsAttributes, IRoutingTopicDetailsAttributes
    {
        public String Handler { get; private set; }

        public RoutingTopicDetailsAttributes(ITopicDetailsAttributes from) : base(from)
        {
            // The source must implement IRoutingTopicDetailsAttributes, otherwise the cast throws
            // InvalidCastException.
            Handler = ((IRoutingTopicDetailsAttributes) from).Handler;
        }

        public RoutingTopicDetailsAttributes(BaseAttributes baseAttributes, String handler)
            : base(baseAttributes)
        {
            Handler = handler;
        }

        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The as cast rejects null and unrelated types before the base comparison runs.
            var that = obj as RoutingTopicDetailsAttributes;
            // Equality compares the base attributes and Handler.
            return that != null && base.Equals(obj) && Handler == that.Handler;
        }

        public override int GetHashCode()
        {
            // Mixes only the base type of the runtime type and the Handler; the base attributes do
            // not contribute to the hash.
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH, GetType().BaseType, Handler);
        }

        [Localizable(false)]
        protected override void AppendToString(StringBuilder sb)
        {
            sb.AppendFormat(", Handler: {0}", Handler);
        }
    }
}
