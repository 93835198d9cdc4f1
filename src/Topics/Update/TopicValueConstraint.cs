/*
 * Represents a constraint that compares the topic's current value with one encoded value, using an
 * operator and a declared value type. It refuses to be combined by 'and' with no-value or partial
 * JSON constraints, and defers to compound constraints for their own rule. Equality and hashing
 * cover the operator, the value type and the bytes.
 */
using System;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// <para>Part of an implementation of constraints on update streams.</para>
    /// <para>Represents a constraint that has a single paramater, a value to compare the current topic value to.</para>
    /// </summary>
    /// <since>5.10</since>
    /// <seealso><see cref="EvteNex.ClientInterface.Client.Features.IUpdateConstraint"/></seealso>
    internal sealed class TopicValueConstraint : TopicConstraint
    {
        public UpdateConstraintOperator UpdateConstraintOperator { get; }
        public ConstraintValueType ConstraintValueType { get; }
        public IBytes Bytes { get; }

        /// <since>5.11</since>
        public TopicValueConstraint(UpdateConstraintOperator updateConstraintOperator,
            ConstraintValueType valueType, IBytes bytes) : base((byte)ConstraintType.TOPIC_VALUE)
        {
            // The fields are stored as given, with no null checks; Equals and GetHashCode call
            // methods on Bytes.
            UpdateConstraintOperator = updateConstraintOperator;
            ConstraintValueType = valueType;
            Bytes = bytes;
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override bool AndBlockedFor(Constraint other)
        {
            // Blocked with a NoValueUpdateConstraint or a PartialJSON. For a compound it asks that
            // compound about this constraint, so a ConjunctionConstraint blocks when it contains a
            // NoValueConstraint anywhere in nested conjunctions. PartialJSON keeps the matching
            // rule the other way round.
            return other is NoValueUpdateConstraint || other is PartialJSON ||
                    (other is CompoundConstraint && other.AndBlockedFor(this));
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            TopicValueConstraint constraint = obj as TopicValueConstraint;

            // Only another TopicValueConstraint can be equal, and it must match on operator, value
            // type and IBytes.Equals.
            return constraint != null
                && UpdateConstraintOperator == constraint.UpdateConstraintOperator
                && ConstraintValueType == constraint.ConstraintValueType
                && Bytes.Equals(constraint.Bytes);
        }

        // Javadoc inherited.
        /// <since>5.11</since>
        public override int GetHashCode()
        {
            // Combines the same three parts that Equals compares.
            return HashCode.Combine(
                UpdateConstraintOperator.GetHashCode(),
                ConstraintValueType.GetHashCode(),
                Bytes.GetHashCode());
        }

        // Javadoc inherited.
        /// <since>5.11</since>
        public override string ToString()
        {
            // Produces text such as Value[Operator=EQ, Type=..., Bytes=...].
            return "Value[Operator=" + UpdateConstraintOperator + ", Type=" + ConstraintValueType + ", Bytes=" + Bytes + ']';
        }
    }
}
