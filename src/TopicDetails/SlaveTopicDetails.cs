/*
 * Ties details to the SLAVE topic type; with non-null attributes the base constructor also stores
 * the master topic path among the specification properties.
 */
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// Details for slave topics.
    /// </summary>
    internal sealed class SlaveTopicDetails : AbstractTopicDetails, ISlaveTopicDetails
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="attributes">Topic details.</param>
        public SlaveTopicDetails(ITopicDetailsAttributes attributes) : base(Client.Topics.TopicType.SLAVE, attributes)
        {
        }


        /// <see cref="AbstractTopicDetails.NewAttributes" />
        protected override ITopicDetailsAttributes NewAttributes(ITopicDetailsAttributes attributes)
        {
            // Wrapping throws ArgumentException unless the supplied attributes implement the slave
            // attribute interface.
            return new SlaveTopicDetailsAttributes(attributes);
        }
    }
}
