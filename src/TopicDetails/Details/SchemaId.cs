/*
 * Identifies a schema by topic type and schema number, with value equality, a hash over both
 * fields and a short text form.
 */
namespace EvteNex.ClientInterface.TopicDetails.Details
{

    using System;
    using System.ComponentModel;
    using System.Text;
    using EvteNex.ClientInterface.Client.Topics;

    internal class SchemaId : ISchemaId
    {
        public TopicType TopicType { get; private set; }

        public int SchemaNumber { get; private set; }

        public SchemaId(TopicType topicType, int schemaNumber)
        {
            TopicType = topicType;
            SchemaNumber = schemaNumber;
        }

        public override bool Equals(object obj)
        {
            // Requires the same runtime type, so a subclass instance never equals a plain SchemaId
            // even when both fields match.
            if (obj != null && GetType() == obj.GetType())
            {
                var that = obj as SchemaId;
                if (that != null)
                {
                    return TopicType == that.TopicType && SchemaNumber == that.SchemaNumber;
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Folds the schema number into the initial hash first, then the topic type.
            return HashCode.Calculate(HashCode.Calculate(HashCode.INITIAL_HASH, SchemaNumber), TopicType);
        }

        [Localizable(false)]
        public override String ToString()
        {
            var sb = new StringBuilder();
            // Prints the topic type followed by the number in parentheses; for example, schema
            // number 3 ends the text with " (3)".
            sb.AppendFormat("{0} ({1})", TopicType, SchemaNumber);
            return sb.ToString();
        }
    }
}
