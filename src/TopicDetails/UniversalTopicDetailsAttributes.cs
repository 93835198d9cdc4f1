using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// Attributes of a universal topic.
    /// </summary>
    internal sealed class UniversalTopicDetailsAttributes
                : TopicDetailsAttributes,
                    IUniversalTopicDetailsAttributes
    {
        #region Java API

        /// <summary>
        /// Construct an instance to wrap another attributes object.
        /// </summary>
        ///
        /// <param name="origin">The object to wrap.</param>
        public UniversalTopicDetailsAttributes(ITopicDetailsAttributes origin)
            : base(origin)
        {
        }

        /// <summary>
        /// Constructor for de-serializer.
        /// </summary>
        ///
        /// <param name="baseAttributes">The base attributes.</param>
        public UniversalTopicDetailsAttributes(BaseAttributes baseAttributes)
            : base(
                baseAttributes)
        {
        }


        /// <summary>
        /// Overridden together with Equals; the hash remains the base attributes hash, which Equals
        /// also relies on.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object o)
        {
            if (this == o)
            {
                return true;
            }

            // Requires this exact type as well, so base attributes of another subclass with equal
            // values do not compare equal to this one.
            return o is UniversalTopicDetailsAttributes
                && base.Equals(o);
        }
        #endregion
    }
}
