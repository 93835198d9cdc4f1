namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// Part of an implementation of update constraints.
    /// Represents a constraint that applies to a topic.
    /// </summary>
    /// <since>5.10</since>
    internal abstract class TopicConstraint : SimpleConstraint
    {
        /// <since>5.11</since>
        protected TopicConstraint(byte id) : base(id)
        {
        }
    }
}
