namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// Part of an implementation of constraints on update streams.
    /// Represents a constraint created by a logical 'or' of two other constraints.
    /// </summary>
    /// <since>5.10</since>
    internal sealed class DisjunctionConstraint : CompoundConstraint
    {
        /// <since>5.10</since>
        public DisjunctionConstraint(Client.Features.IUpdateConstraint left, Client.Features.IUpdateConstraint right)
                : base((byte)ConstraintType.DISJUNCTION, left, right) { }
    }
}
