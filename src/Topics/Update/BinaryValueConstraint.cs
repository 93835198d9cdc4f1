/*
 * Represents an update constraint that holds a byte value. Equality and hashing go through that
 * value, and And joins it with another constraint into a conjunction.
 */
using System;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Client.Features;

namespace EvteNex.ClientInterface.Topics.Update
{
    internal sealed class BinaryValueConstraint : IUpdateConstraint
    {
        public const byte ID = 2;

        public IBytes Bytes { get; }

        /// <summary>
        /// Rejecting null bytes lets Equals, GetHashCode and ToString dereference Bytes directly.
        /// </summary>
        public BinaryValueConstraint(IBytes bytes) => Bytes = bytes ?? throw new ArgumentNullException(nameof(bytes));

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            return obj is BinaryValueConstraint other && Bytes.Equals(other.Bytes);
        }

        public override int GetHashCode() => HashCode.Combine(Bytes.GetHashCode());

        public override string ToString() => $"Bytes={{{Bytes}}}";

        public IUpdateConstraint And(IUpdateConstraint other)
        {
            // A null partner throws instead of producing a conjunction with one side missing.
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            return new ConjunctionConstraint(this, other);
        }
    }
}
