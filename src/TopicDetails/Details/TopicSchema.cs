/*
 * Base schema types for topic details. The plain schema's equality depends only on the other
 * object being non-null, and its hash depends on the runtime type name. The metadata subclass adds
 * a comparison of its metadata object and prints that object.
 */
using System.Text;
using System.ComponentModel;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Content.Metadata;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
    internal class TopicSchema : ITopicDetailsSchema
    {
        public override bool Equals(object obj)
        {
            if (this == obj) { return true; }
            return obj != null;
        }

        public override int GetHashCode()
        {
            // Hashing the runtime type name gives each schema subclass its own hash, shared by all
            // instances of that subclass.
            return HashCode.Calculate(HashCode.INITIAL_HASH, GetType().Name);
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }

    internal abstract class TopicSchemaWithMetadata<TMetadata> : TopicSchema
        where TMetadata : IMNode
    {
        public TMetadata MetadataObject { get; private set; }

        protected TopicSchemaWithMetadata(TMetadata metadata)
        {
            MetadataObject = metadata;
        }

        public override bool Equals(object obj)
        {
            if (base.Equals(obj))
            {
                // Here base.Equals only filters out null; the real test is the same generic type
                // and equal metadata.
                return obj is TopicSchemaWithMetadata<TMetadata> other
                    && MetadataObject.Equals(other.MetadataObject);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(base.GetHashCode(), MetadataObject);
        }

        [Localizable(false)]
        public override string ToString()
        {
            // Produces text of the form "Metadata: [...]", with the metadata's own string form
            // inside the brackets.
            return new StringBuilder().AppendFormat(
                "Metadata: [{0}]", MetadataObject
            ).ToString();
        }
    }
}
