using System;
using EvteNex.ClientInterface.Client.Features;

namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    ///  <para>The class <code>UpdateUtilities</code> is a utility class used internally within Diffusion.</para>
    /// </summary>
    internal static class UpdateUtilities
    {
        public static Client.Topics.TopicType GetTopicTypeFromTypeName(string typeName)
        {
            // Matching is exact and case-sensitive. Any unknown name, including "binary", falls
            // back to BINARY.
            switch (typeName)
            {
                case "double":
                    return Client.Topics.TopicType.DOUBLE;
                case "int64":
                    return Client.Topics.TopicType.INT64;
                case "string":
                    return Client.Topics.TopicType.STRING;
                case "json":
                    return Client.Topics.TopicType.JSON;
                case "record_v2":
                    return Client.Topics.TopicType.RECORD_V2;
                case "binary":
                default:
                    return Client.Topics.TopicType.BINARY;
            }
        }

        /// <summary>
        /// Returns true if null values are allowed for the value type.
        /// </summary>
        /// <since>5.10</since>
        public static bool AllowsNullValue<TValue>()
        {
            Type type = typeof(TValue);
            // True for nullable double, nullable Int64 and string. A non-nullable double or long
            // is not assignable from typeof(double?), so it returns false.
            return typeof(double?).IsAssignableFrom(type)
                                   || typeof(Int64?).IsAssignableFrom(type)
                                   || typeof(string).IsAssignableFrom(type);
        }

        /// <summary>
        /// Whether an operator is an equality operator such as IS, EQ or NE.
        /// </summary>
        /// <since>6.0</since>
        internal static bool IsEqualityOperator(UpdateConstraintOperator updateConstraintOperator)
        {
            // These three operators are the only ones allowed with null and string values in
            // PartialJSON.
            return UpdateConstraintOperator.IS.Equals(updateConstraintOperator) ||
                        UpdateConstraintOperator.EQ.Equals(updateConstraintOperator) ||
                        UpdateConstraintOperator.NE.Equals(updateConstraintOperator);
        }
    }
}
