// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its check of update constraints against what is at a topic path: no
// topic, no value, a value (IS compares the bytes; EQ, NE, GT, GE, LT and LE compare the value read
// from its CBOR), a partial JSON value (values and absences at JSON pointers), a session lock, and
// the conjunction and disjunction of two constraints. The session locks are those of
// SessionLockServices.cs.
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Topics.Update;
using Json.Pointer;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        /// <summary>
        /// Fails with UNSATISFIED_CONSTRAINT unless the constraint holds for the topic (null: no
        /// topic at the path).
        /// </summary>
        private void CheckConstraint(ServerSession session, IUpdateConstraint constraint, TreeTopic topic)
        {
            if (!Satisfies(session, constraint, topic))
            {
                throw new ServiceFailure(ErrorReason.UNSATISFIED_CONSTRAINT,
                    "The constraint " + constraint + " is not satisfied by " + (topic?.Path ?? "a missing topic"));
            }
        }

        private bool Satisfies(ServerSession session, IUpdateConstraint constraint, TreeTopic topic)
        {
            switch (constraint)
            {
                case Unconstrained _:
                    return true;
                case ConjunctionConstraint and:
                    return Satisfies(session, and.Left, topic) && Satisfies(session, and.Right, topic);
                case DisjunctionConstraint or:
                    return Satisfies(session, or.Left, topic) || Satisfies(session, or.Right, topic);
                case NoTopicConstraint _:
                    return topic == null;
                case NoValueConstraint _:
                    return topic?.Value == null;
                case LockConstraint locked:
                    return IsLockHeld(locked.Name, locked.Sequence, session);
                case TopicValueConstraint value:
                    if (topic?.Value == null)
                    {
                        return false;
                    }
                    if (value.UpdateConstraintOperator == UpdateConstraintOperator.IS)
                    {
                        return value.Bytes.ToByteArray().SequenceEqual(topic.Value);
                    }
                    return TryReadJSON(topic.Value, out var current) && Compares(current, value.UpdateConstraintOperator, value.Bytes);
                case PartialJSON partial:
                    if (topic?.Value == null || topic.Specification.Type != TopicType.JSON || !TryReadJSON(topic.Value, out var document))
                    {
                        return false;
                    }
                    return partial.WithValues.All(with =>
                            TryFind(document, with.Key, out var found) && Compares(found, with.Value.UpdateConstraintOperator, with.Value.Bytes))
                        && !partial.WithoutValues.Any(without => TryFind(document, without, out _));
                default:
                    throw new ServiceFailure(ErrorReason.INVALID_DATA, "Unknown update constraint " + constraint);
            }
        }

        /// <summary>
        /// Compares a value with the CBOR bytes of a constraint's operand: IS and EQ ask for an equal
        /// value (numbers by number), NE for another, the others for numbers in that order.
        /// </summary>
        private static bool Compares(JsonNode actual, UpdateConstraintOperator op, IBytes operand)
        {
            if (!TryReadJSON(operand.ToByteArray(), out var expected))
            {
                return false;
            }
            if (op == UpdateConstraintOperator.IS || op == UpdateConstraintOperator.EQ || op == UpdateConstraintOperator.NE)
            {
                var equal = Number(actual) is double a && Number(expected) is double b ? a == b : JsonNode.DeepEquals(actual, expected);
                return equal == (op != UpdateConstraintOperator.NE);
            }
            if (!(Number(actual) is double left) || !(Number(expected) is double right))
            {
                return false;
            }
            switch (op)
            {
                case UpdateConstraintOperator.GT:
                    return left > right;
                case UpdateConstraintOperator.GE:
                    return left >= right;
                case UpdateConstraintOperator.LT:
                    return left < right;
                default:
                    return left <= right;
            }
        }

        private static double? Number(JsonNode node)
        {
            return node is JsonValue value && value.GetValueKind() == JsonValueKind.Number ? value.GetValue<double>() : (double?)null;
        }

        /// <summary>Reads CBOR bytes (those of every data type but binary) as a JSON value.</summary>
        private static bool TryReadJSON(byte[] bytes, out JsonNode node)
        {
            try
            {
                node = JsonNode.Parse(Diffusion.DataTypes.JSON.ReadValue(bytes).ToJSONString());
                return true;
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                node = null;
                return false;
            }
        }

        /// <summary>Finds the value at a JSON pointer; false when there is none.</summary>
        private static bool TryFind(JsonNode document, string pointer, out JsonNode found)
        {
            found = null;
            return JsonPointer.TryParse(pointer, out var parsed) && parsed.TryEvaluate(document, out found);
        }
    }
}
