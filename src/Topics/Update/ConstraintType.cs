namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// The ids of the constraints that name their id through this enum. Each value is also the tag
    /// byte that <see cref="UpdateConstraintSerializer"/> writes for that constraint; the simple
    /// constraints pass their ids as plain numbers (no value 3, lock 4, no topic 5, unconstrained
    /// 0).
    /// </summary>
    internal enum ConstraintType : byte
    {
        /// <summary>
        /// A logical 'and' of two constraints: <see cref="ConjunctionConstraint"/>.
        /// </summary>
        CONJUNCTION = 1,

        /// <summary>
        /// A comparison of the whole topic value: <see cref="TopicValueConstraint"/>.
        /// </summary>
        TOPIC_VALUE = 2,

        /// <summary>
        /// Conditions on parts of a JSON value: <see cref="PartialJSON"/>.
        /// </summary>
        PARTIAL_JSON = 6,

        /// <summary>
        /// A logical 'or' of two constraints: <see cref="DisjunctionConstraint"/>.
        /// </summary>
        DISJUNCTION = 7
    }
}
