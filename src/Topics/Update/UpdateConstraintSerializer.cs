/*
 * Encodes update constraints as a one-byte tag followed by a body that depends on the constraint
 * kind, and decodes them back. Conjunctions and disjunctions are written and read recursively,
 * left operand before right, so nested trees come back in the same shape. The static GetSize
 * computes a length from the same case analysis. Read needs the data types given at construction
 * only to rebuild partial-JSON constraints. Any tag the reader does not recognise, including the 0
 * written for other constraint types, comes back as the Unconstrained singleton.
 */
namespace EvteNex.ClientInterface.Topics.Update
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using EvteNex.ClientInterface.Client.Features;
	using EvteNex.ClientInterface.Data;
	using EvteNex.DiffusionCore.Serialization;
	using EvteNex.DiffusionCore.Serialization.Encoding;

	/// <summary>
	/// Utility for serializing and deserializing update constraints.
	/// </summary>
	internal sealed class UpdateConstraintSerializer : AbstractSerializer<IUpdateConstraint>
    {
        /// <summary>
        /// Determines the serialized size of the given <paramref name="value"/>.
        /// </summary>
        public static int GetSize(IUpdateConstraint value)
        {
            const int i32size = 4;

            // Cases are tried top to bottom, so the first type the value matches decides its size;
            // values matching none, such as Unconstrained, count as a single byte.
            switch (value)
            {
                case ConjunctionConstraint constraint:
                    // Compound sizes recurse into both operands, so a conjunction of two no-value
                    // constraints sums to 5 + 1 + 1 = 7.
                    return 5 + (new List<IUpdateConstraint>() { constraint.Left, constraint.Right }.Sum(x => GetSize(x)));
                case DisjunctionConstraint constraint:
                    return 5 + (new List<IUpdateConstraint>() { constraint.Left, constraint.Right }.Sum(x => GetSize(x)));
                case TopicValueConstraint constraint:
                    // A value constraint costs 7 bytes of header plus its value bytes, as Write
                    // emits 7 header bytes: tag, operator, value type and a 4-byte length.
                    return 7 + constraint.Bytes.Length;
                case NoValueConstraint _:
                    return 1;
                case LockConstraint constraint:
                    // One tag byte, a 4-byte length, the name's character count and an 8-byte
                    // sequence; a lock named "L" gives 1 + 4 + 1 + 8 = 14 whatever its sequence.
                    return 1 + 4 + constraint.Name.Length + 8;
                case NoTopicConstraint _:
                    return 1;
                case PartialJSON constraint:
                    return 1 + i32size * 2 // 1 bytes label, 2 lengths
                        + constraint.WithValues.Sum(x => i32size * 2 + x.Key.Length + x.Value.Size) // 4 bytes value length on JSON value, and 4 bytes key length
                        + constraint.WithoutValues.Sum(x => i32size + x.Length); // 4 bytes value length for non-value json key
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Used only when decoding, to construct PartialJSON constraints.
        /// </summary>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Creates an instance for the given data types.
        /// </summary>
        public UpdateConstraintSerializer(IDataTypes dataTypes)
        {
            this.dataTypes = dataTypes ?? throw new System.ArgumentNullException("dataTypes");
        }

        /// <inheritdoc cref="AbstractSerializer{TValue}.Write(Stream, TValue)"/>
        public override void Write(Stream output, IUpdateConstraint value)
        {
            // The tag byte written first in every case is what ReadUnchecked switches on, so each
            // case here must stay paired with its counterpart there.
            switch (value)
            {
                case ConjunctionConstraint conjunction:
                    EncodedDataCodec.WriteByte(output, (byte)ConstraintType.CONJUNCTION);
                    // Left is written before Right, and ReadUnchecked reads them back in that same
                    // order.
                    Write(output, conjunction.Left);
                    Write(output, conjunction.Right);
                    break;
                case DisjunctionConstraint disjunction:
                    EncodedDataCodec.WriteByte(output, (byte)ConstraintType.DISJUNCTION);
                    Write(output, disjunction.Left);
                    Write(output, disjunction.Right);
                    break;
                case TopicValueConstraint constraint:
                    EncodedDataCodec.WriteByte(output, (byte)ConstraintType.TOPIC_VALUE);
                    EncodedDataCodec.WriteByte(output, (byte)constraint.UpdateConstraintOperator);
                    EncodedDataCodec.WriteByte(output, (byte)constraint.ConstraintValueType);
                    EncodedDataCodec.WriteInt32(output, constraint.Bytes.Length);
                    constraint.Bytes.CopyTo(output);
                    break;
                case NoValueConstraint _:
                    // The literal tags 3, 4 and 5 equal the IDs the NoValue, Lock and NoTopic
                    // constraint constructors pass to their base class.
                    EncodedDataCodec.WriteByte(output, 3);
                    break;
                case LockConstraint constraint:
                    EncodedDataCodec.WriteByte(output, 4);
                    EncodedDataCodec.WriteString(output, constraint.Name);
                    EncodedDataCodec.WriteInt64(output, constraint.Sequence);
                    break;
                case NoTopicConstraint _:
                    EncodedDataCodec.WriteByte(output, 5);
                    break;
                case PartialJSON constraint:
                    EncodedDataCodec.WriteByte(output, (byte)ConstraintType.PARTIAL_JSON);
                    // Each entry is a key string followed by the condition's operator byte, value
                    // type byte, 4-byte length and raw bytes; the keys listed without values
                    // follow as a string sequence.
                    WriteReadOnlyDictionary(output, constraint.WithValues, EncodedDataCodec.WriteString, (o, v) =>
                    {
                        EncodedDataCodec.WriteByte(output, (byte)v.UpdateConstraintOperator);
                        EncodedDataCodec.WriteByte(output, (byte)v.ConstraintValueType);
                        EncodedDataCodec.WriteInt32(o, v.Bytes.Length);
                        v.Bytes.CopyTo(o);
                    });
                    WriteReadonlyStrings(output, constraint.WithoutValues);
                    break;
                default:
                    // Any other constraint, Unconstrained included, is written as tag 0.
                    EncodedDataCodec.WriteByte(output, 0);
                    break;
            }
        }

        /// <inheritdoc cref="AbstractSerializer{TValue}.ReadUnchecked(Stream)"/>
        protected override IUpdateConstraint ReadUnchecked(Stream input)
        {
            var constraintType = EncodedDataCodec.ReadByte(input);

            switch (constraintType)
            {
                case (byte)ConstraintType.CONJUNCTION:
                    // List initializer elements are evaluated in order, so the first Read yields
                    // Left and the second Right, matching Write.
                    var jcs = new List<IUpdateConstraint>() { Read(input), Read(input) };
                    return new ConjunctionConstraint(jcs.ElementAt(0), jcs.ElementAt(1));
                case (byte)ConstraintType.DISJUNCTION:
                    var ccs = new List<IUpdateConstraint>() { Read(input), Read(input) };
                    return new DisjunctionConstraint(ccs.ElementAt(0), ccs.ElementAt(1));
                case (byte)ConstraintType.TOPIC_VALUE:
                    var operatorByte = EncodedDataCodec.ReadByte(input);
                    var valueTypeByte = EncodedDataCodec.ReadByte(input);
                    var bytes = EncodedDataCodec.ReadBytes(input);
                    // The operator and value type bytes are cast straight back to their enums, and
                    // the whole byte array is wrapped as Bytes.
                    return new TopicValueConstraint((UpdateConstraintOperator)operatorByte, (ConstraintValueType)valueTypeByte, new ClientInterface.Data.Bytes(bytes, 0, bytes.Length));
                case 3:
                    // The shared singleton is returned rather than a new instance, so reference
                    // comparisons such as the self-check in And treat decoded and locally built
                    // constraints alike.
                    return NoValueConstraint.Instance;
                case 4:
                    var name = EncodedDataCodec.ReadString(input);
                    var sequence = EncodedDataCodec.ReadInt64(input);
                    // Uses the constructor taking name and sequence directly; the result equals
                    // the written lock because LockConstraint equality compares only those two
                    // fields.
                    return new LockConstraint(name, sequence);
                case 5:
                    return NoTopicConstraint.Instance;
                case (byte)ConstraintType.PARTIAL_JSON:
                    // Each condition's fields are read in the order Write emits them for a
                    // dictionary entry.
                    var with = ReadDictionary(input, EncodedDataCodec.ReadString, (i) =>
                    {
                        var conditionOperatorByte = EncodedDataCodec.ReadByte(input);
                        var conditionValueTypeByte = EncodedDataCodec.ReadByte(input);
                        var conditionBytes = EncodedDataCodec.ReadBytes(input);
                        return new JSONCondition((UpdateConstraintOperator)conditionOperatorByte, (ConstraintValueType)conditionValueTypeByte, new ClientInterface.Data.Bytes(conditionBytes, 0, conditionBytes.Length));
                    });
                    var without = ReadStrings(input);
                    return new PartialJSON(dataTypes, with, without);
                default:
                    // Unknown tags, including the 0 written for unmatched constraints, decode to
                    // Unconstrained instead of failing.
                    return Unconstrained.Instance;
            }
        }
    }
}
