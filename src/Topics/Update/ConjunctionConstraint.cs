namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// Part of an implementation of constraints on update streams.
    /// Represents a constraint created by a logical 'and' of two other constraints.
    /// </summary>
    /// <since>5.10</since>
    internal sealed class ConjunctionConstraint : CompoundConstraint
    {
        /// <since>5.10</since>
        public ConjunctionConstraint(Client.Features.IUpdateConstraint left, Client.Features.IUpdateConstraint right)
                : base((byte)ConstraintType.CONJUNCTION, left, right) { }

        /// <since>5.10</since>
        public override bool AndBlockedFor(Constraint other)
        {
            // An 'and' with a topic constraint is blocked only when this conjunction already
            // contains a no-value constraint at some depth.
            return other is TopicConstraint && HasNoValueConstraint();
        }

        /// <since>5.11</since>
        private bool HasNoValueConstraint()
        {
            Client.Features.IUpdateConstraint left = Left;
            Client.Features.IUpdateConstraint right = Right;
            if (left is NoValueConstraint || right is NoValueConstraint)
            {
                return true;
            }
            // Only nested conjunctions are searched; a no-value constraint inside a disjunction
            // does not count.
            return (left is ConjunctionConstraint
                    && ((ConjunctionConstraint)left).HasNoValueConstraint())
                    || (right is ConjunctionConstraint
                    && ((ConjunctionConstraint)right).HasNoValueConstraint());
        }
    }
}
