using System;
using System.Text;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// Attributes for routing topics; wraps another set of attributes (typifying it as a particular
    /// specific topic type).
    /// </summary>
    internal sealed class RoutingTopicDetailsAttributes : TopicDetailsAttributes, IRoutingTopicDetailsAttributes
    {
        /// <summary>
        /// Gets the handler name.
        /// </summary>
        public string Handler { get; }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="from">Other attributes.</param>
        public RoutingTopicDetailsAttributes(ITopicDetailsAttributes from) : base(from)
        {
            // Attributes that are not routing attributes, or have a null handler, are rejected, so
            // Handler is never null once the object is built.
            var routingSpecific = from as IRoutingTopicDetailsAttributes;
            if (routingSpecific?.Handler == null)
            {
                throw new ArgumentException("No handler specified.", nameof(from));
            }
            Handler = routingSpecific.Handler;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="baseAttributes">Base attributes.</param>
        /// <param name="handler">The handler name.</param>
        public RoutingTopicDetailsAttributes(BaseAttributes baseAttributes, string handler) : base(baseAttributes)
        {
            Handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }


        /// <see cref="object.Equals(object)" />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var sc = obj as RoutingTopicDetailsAttributes;
            // Handler is compared first, then the base fields; Handler is never null, so Equals
            // cannot throw a NullReferenceException.
            return sc != null && Handler.Equals(sc.Handler) && base.Equals(obj);
        }


        /// <see cref="object.GetHashCode()" />
        public override int GetHashCode()
        {
            // This hash uses the same fields as Equals: the base attributes plus the handler.
            return HashCode.Combine(base.GetHashCode(), Handler.GetHashCode());
        }


        /// <see cref="TopicDetailsAttributes.AppendToString" />
        protected override void AppendToString(StringBuilder sb)
        {
            sb.AppendFormat(", Handler={0}", Handler);
        }
    }
}
