/*
 * Holds one condition of a partial JSON constraint: an operator, the type of the compared value
 * and its encoded bytes. The properties are set only by the constructor. PartialJSON stores one
 * condition per JSON pointer, and equality and hashing over all three parts let two constraints
 * built from the same calls compare equal.
 */
using System;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// <para>Part of an implementation of constraints on update streams.</para>
    /// </summary>
    /// <since>5.11</since>
    /// <seealso><see cref="EvteNex.ClientInterface.Topics.Update.PartialJSON"/></seealso>
    internal class JSONCondition
    {
        public UpdateConstraintOperator UpdateConstraintOperator { get; }
        public ConstraintValueType ConstraintValueType { get; }
        public IBytes Bytes { get; }

        /// <since>5.11</since>
        public JSONCondition()
        {
        }

        /// <since>5.11</since>
        public JSONCondition(UpdateConstraintOperator updateConstraintOperator,
                ConstraintValueType constraintValueType, IBytes bytes)
        {
            UpdateConstraintOperator = updateConstraintOperator;
            ConstraintValueType = constraintValueType;
            Bytes = bytes;
        }

        /// <since>5.11</since>
        public int Size
        {
            // Size is a fixed 2 plus the length of the encoded value. A condition with no bytes,
            // as from the parameterless constructor, counts 2; a 3-byte value gives 5.
            get { return 2 + (Bytes == null ? 0 : Bytes.Length); }
        }

        /// <since>5.11</since>
        public override int GetHashCode()
        {
            return HashCode.Combine(
                UpdateConstraintOperator.GetHashCode(),
                ConstraintValueType.GetHashCode(),
                Bytes.GetHashCode());
        }

        /// <since>5.11</since>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (!(obj is JSONCondition))
            {
                return false;
            }
            JSONCondition constraint = (JSONCondition)obj;
            // Bytes is compared with IBytes.Equals, so two conditions match only when the
            // operator, the value type and the bytes all match.
            return UpdateConstraintOperator == constraint.UpdateConstraintOperator
                   && ConstraintValueType == constraint.ConstraintValueType
                   && Bytes.Equals(constraint.Bytes);
        }

        /// <since>5.11</since>
        public override string ToString()
        {
            return "[Operator=" + UpdateConstraintOperator +
                ", Type=" + ConstraintValueType + ", Bytes=" + Bytes + ']';
        }
    }
}
