using System.Text;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// Provides the base implementation of <see cref="IDeliveryContext"/> containing
    /// the delivery context options applicable for all delivery context types.
    /// </summary>
    /// <remarks>
    /// All delivery contexts are immutable.
    /// </remarks>
    /// <seealso cref="NotificationDeliveryContext"/>
    /// <seealso cref="TopicLoadDeliveryContext"/>
    internal abstract class DeliveryContext : IDeliveryContext
    {
        /// <inheritdoc/>
        public bool IsAckRequired { get; private set; }

        /// <inheritdoc/>
        public string AckId { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ackRequired">Is an acknowledgement expected for this delivery context.</param>
        /// <param name="ackId">Acknowledgement identification, expected value dependent on protocol version.</param>
        protected DeliveryContext(bool ackRequired, string ackId)
        {
            this.IsAckRequired = ackRequired;
            this.AckId = ackId;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Derived types write their own details first; the common acknowledgement details are
            // appended after them.
            StringBuilder sb = new StringBuilder();
            this.SupplyToString(sb);

            // The acknowledgement flag is printed only when set, so it always reads as true.
            if (this.IsAckRequired)
            {
                sb.AppendFormat(", ack required: {0}", this.IsAckRequired);
            }

            // The ack id is left out when null or empty.
            if (!string.IsNullOrEmpty(this.AckId))
            {
                sb.AppendFormat(", ack id: {0}", this.AckId);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Provides the string representation of derived types.
        /// </summary>
        /// <param name="sb">The builder to append the string representation to.</param>
        protected abstract void SupplyToString(StringBuilder sb);
    }
}
