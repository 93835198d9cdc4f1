using System;
using System.Text;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// Attributes for slave topics; wraps another set of attributes (typifying it as a particular
    /// specific topic type).
    /// </summary>
    internal sealed class SlaveTopicDetailsAttributes : TopicDetailsAttributes, ISlaveTopicDetailsAttributes
    {
        /// <summary>
        /// Gets the the path of the master topic from which to create this slave topic.
        /// </summary>
        public string MasterTopic { get; }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="from">Other attributes.</param>
        public SlaveTopicDetailsAttributes(ITopicDetailsAttributes from) : base(from)
        {
            // Only slave attributes are accepted; this copy path does not check that the master
            // topic is non-empty.
            if (from is ISlaveTopicDetailsAttributes slaveSpecific)
            {
                MasterTopic = slaveSpecific.MasterTopic;
            }
            else
            {
                throw new ArgumentException("Master topic must be supplied for a slave topic", nameof(from));
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="baseAttributes">Base attributes.</param>
        /// <param name="masterTopic">The path of the master topic from which to create this slave topic.</param>
        public SlaveTopicDetailsAttributes(BaseAttributes baseAttributes, string masterTopic) : base(baseAttributes)
        {
            // A null or empty master topic is rejected, so decoded slave attributes always name a
            // master.
            if (string.IsNullOrEmpty(masterTopic))
            {
                throw new ArgumentException("Master topic must be supplied for a slave topic", nameof(masterTopic));
            }

            MasterTopic = masterTopic;
        }


        /// <see cref="object.Equals(object)" />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var sc = obj as SlaveTopicDetailsAttributes;
            // MasterTopic is compared before the base fields; a null master would throw here.
            return sc != null && MasterTopic.Equals(sc.MasterTopic) && base.Equals(obj);
        }


        /// <see cref="object.GetHashCode()" />
        public override int GetHashCode()
        {
            return HashCode.Combine(base.GetHashCode(), MasterTopic.GetHashCode());
        }


        /// <see cref="TopicDetailsAttributes.AppendToString" />
        protected override void AppendToString(StringBuilder sb)
        {
            sb.AppendFormat(", Master Topic={0}", MasterTopic);
        }
    }
}
