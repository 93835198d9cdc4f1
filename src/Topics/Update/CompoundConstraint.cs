using System;

namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// Part of an implementation of update constraints.
    /// Represents a compound constraint where a constraint is constructed from two sub-constraints.
    /// </summary>
    /// <since>5.10</since>
    internal abstract class CompoundConstraint : Constraint
    {
        public Client.Features.IUpdateConstraint Left { get; }
        public Client.Features.IUpdateConstraint Right { get; }

        /// <since>5.11</since>
        protected CompoundConstraint(byte id, Client.Features.IUpdateConstraint left, Client.Features.IUpdateConstraint right) : base(id)
        {
            // Neither side is null-checked here, but Equals and GetHashCode dereference both.
            Left = left;
            Right = right;
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            CompoundConstraint constraint = obj as CompoundConstraint;

            // Any CompoundConstraint subtype is accepted, so a conjunction and a disjunction with
            // equal sides compare equal.
            return constraint != null
                && Left.Equals(constraint.Left)
                && Right.Equals(constraint.Right);
        }

        // Javadoc inherited.
        /// <since>5.11</since>
        public override int GetHashCode()
        {
            return HashCode.Combine(Left.GetHashCode(), Right.GetHashCode());
        }

        // Javadoc inherited.
        /// <since>5.11</since>
        public override string ToString()
        {
            return GetType().Name + '[' + Left + ", " + Right + ']';
        }
    }
}
