/*
 * Builds an 'and' constraint on JSON topic values keyed by JSON Pointer strings: WithValues maps
 * each pointer to a JSONCondition, and WithoutValues lists pointers that must have no value. With
 * and Without leave the current instance unchanged. Each copies both collections, applies one
 * change and returns a new PartialJSON that shares the same dataTypes, so calls can be chained.
 * With first checks the operator against the value's runtime type, then encodes the value to
 * bytes: fixed CBOR bytes for null and booleans, and the dataTypes registry for other types. A
 * call on a pointer removes that pointer from the other collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// <para>Part of an implementation of Constraints on update streams.</para>
    /// <para>Represents a constraint by specific values and without values, based on JSON Pointer paths.</para>
    /// <para>This class represents an 'and' constraint, so all specified values must match.</para>
    /// <para>As defined by the JSON pointer specification in https://datatracker.ietf.org/doc/html/rfc6901 .</para>
    /// </summary>
    /// <since>5.11</since>
    /// <seealso><see cref="EvteNex.ClientInterface.Client.Features.IPartialJSON"/></seealso>
    internal sealed class PartialJSON : TopicConstraint, IPartialJSON
    {
        /// <summary>
        /// The name of the type IBytes.
        /// </summary>
        /// <since>6.0</since>
        private const string BYTES_TYPE_NAME = "IBytes";

        // Bytes values for null, true and false.
        private static readonly IBytes CBOR_NULL = new Data.Bytes(new byte[] {
            EvteNex.ClientInterface.IO.CBOR.CBORConstants.BYTE_NULL }, 0, 1);
        private static readonly IBytes CBOR_TRUE = new Data.Bytes(new byte[] {
            EvteNex.ClientInterface.IO.CBOR.CBORConstants.BYTE_TRUE }, 0, 1);
        private static readonly IBytes CBOR_FALSE = new Data.Bytes(new byte[] {
            EvteNex.ClientInterface.IO.CBOR.CBORConstants.BYTE_FALSE }, 0, 1);

        /// <summary>
        /// <para>The dataTypes instance.</para>
        /// </summary>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// This Constraint Constraint specifies one or more values.
        /// </summary>
        /// <since>5.11</since>
        public IReadOnlyDictionary<string, JSONCondition> WithValues { get; }

        /// <summary>
        /// This Constraint Constraint specifies one or more values without values.
        /// </summary>
        /// <since>5.11</since>
        public List<string> WithoutValues { get; }

        /// <summary>
        /// Constructor of a Partial JSON update constraint.
        /// </summary>
        /// <param name="dataTypes"> The dataTypes instance</param>
        /// <since>6.0</since>
        public PartialJSON(IDataTypes dataTypes) : this(dataTypes,
            new Dictionary<string, JSONCondition>(), new List<string>())
        {
        }

        /// <summary>
        /// Constructor of a Partial JSON update constraint.
        /// </summary>
        /// <param name="dataTypes"> The dataTypes instance</param>
        /// <param name="withValues"> The dictionary of path to value constraints</param>
        /// <param name="withoutValues"> The list of paths which have no value</param>
        /// <since>6.0</since>
        public PartialJSON(IDataTypes dataTypes,
            IReadOnlyDictionary<string, JSONCondition> withValues, List<string> withoutValues)
            : base((byte)ConstraintType.PARTIAL_JSON)
        {
            // All three arguments are required. The collections are stored as given rather than
            // copied, which is why With and Without build fresh collections instead of changing
            // these.
            this.dataTypes = dataTypes ?? throw new ArgumentNullException("dataTypes");
            WithValues = withValues ??
                    throw new ArgumentNullException("withValues");
            WithoutValues = withoutValues ??
                    throw new ArgumentNullException("withoutValues");
        }

        // Javadoc inherited.
        /// <since>5.11</since>
        public IPartialJSON With<TValue>(string pointer, TValue value)
        {
            // Shorthand for the IS operator. The condition is then stored with type BINARY further
            // on.
            return With(pointer, UpdateConstraintOperator.IS, value);
        }

        // Javadoc inherited.
        /// <since>5.11</since>
        public IPartialJSON With<TValue>(string pointer,
            UpdateConstraintOperator updateConstraintOperator, TValue value)
        {
            if (pointer == null)
            {
                throw new ArgumentNullException("pointer");
            }

            IBytes newValue;
            ConstraintValueType valueType;
            // Null is accepted only with IS, EQ or NE and is encoded as the single CBOR null byte
            // with type NULL; any other operator throws ArgumentException.
            if (value == null)
            {
                if (!UpdateUtilities.IsEqualityOperator(updateConstraintOperator))
                {
                    throw new ArgumentException("Invalid operator for null value.");
                }
                newValue = CBOR_NULL;
                valueType = ConstraintValueType.NULL;
            }
            else
            {
                // ValidateValue throws for an unsupported pairing of type and operator, and
                // returns the type that selects the encoding below.
                Type type = ValidateValue(updateConstraintOperator, value);
                object newObject;
                // An int is widened to long and treated as Int64, so With(p, 5) and With(p, 5L)
                // produce the same condition.
                if (type.Equals(typeof(int))) {
                    newObject = (object)(long)(int)(object)value;
                    type = typeof(Int64);
                }
                else {
                    newObject = value;
                }

                // Reached only for a Bytes value used with IS, because ValidateValue returns
                // IBytes in just that case. The bytes are stored without being re-encoded.
                if (type.Name == BYTES_TYPE_NAME)
                {
                    valueType = ConstraintValueType.BINARY;
                    newValue = (IBytes)newObject;
                }
                else if (type == typeof(bool))
                {
                    valueType = ConstraintValueType.BOOLEAN;
                    // Booleans use the shared one-byte CBOR constants rather than the data type
                    // registry.
                    newValue = (bool)newObject ? CBOR_TRUE : CBOR_FALSE;
                }
                else
                {
                    // Long, double and string values are encoded by their registered data type.
                    // The value type comes from that data type's TypeName, upper-cased and parsed
                    // as a ConstraintValueType member; a name such as "double" becomes "DOUBLE",
                    // and Enum.Parse throws if no member matches.
                    IDataType dataType = dataTypes.Get(type);
                    newValue = dataType.ToBytes(newObject);
                    valueType = (ConstraintValueType)Enum.Parse(
                            typeof(ConstraintValueType), dataType.TypeName.ToUpper());
                }
            }

            // The existing entries are copied into a new dictionary sized for one more entry, so
            // this instance is left unchanged.
            Dictionary<string, JSONCondition> newWithValues =
                    new Dictionary<string, JSONCondition>(WithValues.Count + 1);
            List<string> newWithoutValues = new List<string>(WithoutValues);

            foreach (KeyValuePair<string, JSONCondition> entry in WithValues)
            {
                newWithValues.Add(entry.Key, entry.Value);
            }
            // Assigning by indexer replaces any earlier condition for the same pointer. With IS,
            // the stored type is BINARY whatever the value's type was.
            newWithValues[pointer] = new JSONCondition(updateConstraintOperator,
                updateConstraintOperator == UpdateConstraintOperator.IS
                 ? ConstraintValueType.BINARY : valueType, newValue);
            // A pointer that now has a value condition must no longer be listed as having no
            // value.
            newWithoutValues.Remove(pointer);
            return new PartialJSON(dataTypes, newWithValues, newWithoutValues);
        }

        // Javadoc inherited.
        /// <since>5.11</since>
        public IPartialJSON Without(string pointer)
        {
            if (pointer == null)
            {
                throw new ArgumentNullException("pointer");
            }
            // Builds fresh collections here too, so the constraint Without is called on stays
            // unchanged.
            Dictionary<string, JSONCondition> newWithValues =
                    new Dictionary<string, JSONCondition>(WithValues.Count);
            List<string> newWithoutValues = new List<string>(WithoutValues);

            // The pointer is added only when absent, which keeps WithoutValues free of duplicates;
            // calling Without(p) twice gives equal constraints.
            if (!newWithoutValues.Contains(pointer)) {
                newWithoutValues.Add(pointer);
            }

            foreach (KeyValuePair<string, JSONCondition> entry in WithValues)
            {
                // Drops any value condition for this pointer, since the pointer must now have no
                // value.
                if (entry.Key != pointer)
                {
                    newWithValues.Add(entry.Key, entry.Value);
                }
            }

            return new PartialJSON(dataTypes, newWithValues, newWithoutValues);
        }

        /// <since>5.11</since>
        private static Type ValidateValue<TValue>(
                UpdateConstraintOperator updateConstraintOperator, TValue value)
        {
            // A Bytes instance is recognised by its runtime type name and accepted only with IS.
            // With any other operator it falls through to the unsupported-type error below.
            if (updateConstraintOperator == UpdateConstraintOperator.IS
                && value.GetType().Name == "Bytes")
            {
                    return typeof(IBytes);
            }

            Type type = value.GetType();

            // boolean
            if (type == typeof(bool))
            {
                // Booleans accept only EQ. IS and NE throw here even though both are equality
                // operators.
                if (updateConstraintOperator != UpdateConstraintOperator.EQ)
                {
                    throw new ArgumentException("Invalid operator for boolean value.");
                }
            }
            // string
            else if (type == typeof(string))
            {
                // Strings accept IS, EQ or NE; ordering operators throw.
                if (!UpdateUtilities.IsEqualityOperator(updateConstraintOperator))
                {
                    throw new ArgumentException("Invalid operator for string value.");
                }
            }
            // long or double or int
            else if (type != typeof(long) && type != typeof(double) && type != typeof(int))
            {
                // long, double and int pass with any operator. Every other type, for example float
                // or decimal, throws here.
                throw new ArgumentException(
                        "Value type " + type.Name + " is not supported with the " +
                        updateConstraintOperator.ToString() + " operator.");
            }

            return type;
        }

        /// <since>5.10</since>
        public override bool AndBlockedFor(Constraint other)
        {
            // Cannot be combined by 'and' with a NoValueUpdateConstraint or a
            // TopicValueConstraint. For a compound it uses that compound's own check; a
            // ConjunctionConstraint blocks when it holds a NoValueConstraint anywhere among its
            // nested conjunctions.
            return other is NoValueUpdateConstraint || other is TopicValueConstraint ||
                    (other is CompoundConstraint && other.AndBlockedFor(this));
        }

        /// <since>5.11</since>
        public override bool Equals(object obj)
        {
            if (this == obj) {
                return true;
            }
            if (!(obj is PartialJSON constraint)) {
                return false;
            }

            // Equal counts, plus no entry of this dictionary missing from the other, mean both
            // hold the same key/value pairs. WithoutValues must match in order, so the same
            // pointers added in a different order compare unequal.
            return WithValues.Count == constraint.WithValues.Count
                    && !WithValues.Except(constraint.WithValues).Any()
                    && WithoutValues.SequenceEqual(constraint.WithoutValues);
        }

        /// <since>5.11</since>
        public override int GetHashCode()
        {
            // Hashes both collections; dataTypes plays no part in either equality or hashing.
            return HashCode.Combine(
                    HashCode.GetKeyValueHashCode(WithValues),
                    HashCode.GetValueHashCode(WithoutValues));
        }

        /// <since>5.11</since>
        public override string ToString()
        {
            // Produces text such as WithValues=[{/a : [Operator=IS, Type=BINARY, Bytes=...]}],
            // WithoutValues=[/b].
            return new StringBuilder("WithValues=[")
                .Append(string.Join(", ", WithValues.Select(x => string.Format("{{{0} : {1}}}", x.Key, x.Value))))
                .Append("], WithoutValues=[")
                .Append(string.Join(", ", WithoutValues))
                .Append(']')
                .ToString();
        }
    }
}
