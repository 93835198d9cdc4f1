using System;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicDetails.Details;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Common;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// A serializer for topic details for more specific topic types.
    /// </summary>
    /// <typeparam name="T">
    /// The type of topic details which the serializer instance will serialize.
    /// </typeparam>
    internal abstract class AbstractTopicDetailsSubSerializer<T> : AbstractSerializer<T>
        where T : ITopicDetails
    {
        /// <summary>
        /// Topic properties serializer.
        /// </summary>
        private readonly TopicPropertiesSerializer topicPropertiesSerializer;

        /// <summary>
        /// Boolean serializer.
        /// </summary>
        private readonly BooleanSerializer booleanSerializer;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topicPropertiesSerializer">The topic properties serializer.</param>
        /// <param name="booleanSerializer">The boolean serializer.</param>
        protected AbstractTopicDetailsSubSerializer(TopicPropertiesSerializer topicPropertiesSerializer, BooleanSerializer booleanSerializer)
        {
            this.topicPropertiesSerializer = topicPropertiesSerializer;
            this.booleanSerializer = booleanSerializer;
        }


        /// <see cref="AbstractSerializer{T}.Write(Stream, T)"/>
        public override void Write(Stream output, T details)
        {
            var level = details.Level;
            if (level == TopicDetailsLevel.BASIC)
            {
                // First byte: 0 means basic details only, with nothing after it; 1 means an
                // extra-details section follows.
                EncodedDataCodec.WriteByte(output, 0 /* basic details */);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 1 /* extra details */);

                if (level == TopicDetailsLevel.SCHEMA)
                {
                    // The SCHEMA level writes a second byte of 0 (no attributes); every other
                    // non-basic level writes 1 followed by the attributes.
                    EncodedDataCodec.WriteByte(output, 0 /* no attributes */);
                }
                else
                {
                    EncodedDataCodec.WriteByte(output, 1 /* with attributes */);
                    var attributes = details.Attributes;
                    // The common attributes must come before the type-specific ones, since
                    // ReadAttributes reads them back in that order.
                    WriteCommonAttributes(output, attributes);
                    WriteAdditionalAttributes(output, attributes);
                }
            }
        }

        /// <summary>
        /// Writes the attributes common to all topic types to the given output.
        /// First the "universal part" of the encoding,
        /// and then the portion of the encoding specific to the current serializer.
        /// 
        /// <para>
        /// For reference: for common attributes:
        /// - universal part = tidying, stateless, reference, properties;
        /// - specific part = actually all that follows the properties in the spec.
        /// </para>
        /// </summary>
        private void WriteCommonAttributes(Stream output, ITopicDetailsAttributes attributes)
        {
            // universal part
            booleanSerializer.Write(output, true /*true stateless*/);
            // The stateless flag is always written as true, and the reader ignores it, but it must
            // stay so the later fields keep their positions.
            booleanSerializer.Write(output, attributes.TidiesOnUnsubscribe);
            EncodedDataCodec.WriteString(output, attributes.Reference);
            // The cast requires the attributes to be TopicDetailsAttributes; any other
            // ITopicDetailsAttributes implementation throws here.
            topicPropertiesSerializer.Write(output, ((TopicDetailsAttributes)attributes).TopicProperties);
        }

        /// <summary>
        /// Template method to write any attributes not required by all topic types.
        /// </summary>
        /// <param name="output">The output stream.</param>
        /// <param name="attributes">The attributes.</param>
        protected virtual void WriteAdditionalAttributes(Stream output, ITopicDetailsAttributes attributes)
        {
        }


        /// <see cref="AbstractSerializer{T}.ReadUnchecked(Stream)"/>
        protected override T ReadUnchecked(Stream input)
        {
            // Option bytes other than 0 or 1 are rejected, so a corrupt stream fails here instead
            // of being read out of step.
            var optExtraDetails = EncodedDataCodec.ReadByte(input);

            if (optExtraDetails == 0)
            {
                return BasicDetails();
            }
            else if (optExtraDetails != 1)
            {
                throw new InvalidDataException(string.Format("Invalid schema option {0}.", optExtraDetails));
            }

            // skip schema
            ReadSchema(input);
            // ReadSchema must consume exactly what the writer put there, otherwise this attributes
            // byte is read from the wrong position.
            var optPresent = EncodedDataCodec.ReadByte(input);
            
            if (optPresent == 0)
            {
                // Null attributes lead to basic-style details of the concrete type, as the schema
                // level carries no attributes.
                return CreateDetails(null);
            }
            else if (optPresent != 1)
            {
                throw new InvalidDataException(string.Format("Invalid attributes option {0}.", optPresent));
            }

            var attributes = ReadAttributes(input);
            return CreateDetails(attributes);
        }


        /// <summary>
        /// Template method to read the schema for those topics types that support a
        /// schema (likely one or just a few out of the many topic types that exist).
        /// Implementors need to read exactly what has been written by a prior call to
        /// <see cref="AbstractTopicDetailsSubSerializer{T}.Write(Stream,T)"/>,
        /// because it won't be read by the caller anymore.
        /// </summary>
        /// <param name="input">The input to read from.</param>
        protected virtual void ReadSchema(Stream input)
        {
        }


        /// <summary>
        /// Reads the common topic details attributes enriching the reading of the additional ones.
        /// First the "universal part" of the decoding,
        /// and then the portion of the decoding specific to the current serializer.
        /// 
        /// <para>
        /// See also <see cref="WriteCommonAttributes"/>.
        /// </para>
        /// </summary>
        /// <returns>The attributes.</returns>
        /// <seealso cref="WriteCommonAttributes"/>
        private ITopicDetailsAttributes ReadAttributes(Stream input)
        {
            // universal part
            booleanSerializer.Read(input); // stateless but it's ignored at the moment
            // The order is stateless, tidy, reference, properties, matching WriteCommonAttributes
            // exactly.
            var tidying = booleanSerializer.Read(input);
            var reference = EncodedDataCodec.ReadString(input);
            var properties = topicPropertiesSerializer.Read(input);
            // also Specific part to each attribute type, and so delegated
            // until the rest of the object is read
            var baseAttributes = new BaseAttributes(tidying, reference, properties);
            // The subclass reads its own trailing fields and wraps the base attributes into its
            // specific attributes type.
            return ReadAttributes(input, baseAttributes);
        }

        /// <summary>
        /// Reads the attributes of the topic details of this serializer's specific type, enriching an
        /// already read set of base attributes.
        /// </summary>
        /// <param name="input">The input stream.</param>
        /// <param name="baseAttributes">Already read base attributes.</param>
        /// <returns>Read attributes.</returns>
        protected abstract ITopicDetailsAttributes ReadAttributes(Stream input, BaseAttributes baseAttributes);

        
        /// <summary>
        /// Returns basic instance of the topic details.
        /// </summary>
        /// <returns>Details instance.</returns>
        protected abstract T BasicDetails();

        /// <summary>
        /// Creates a topic details instance for the serializer's specific type.
        /// </summary>
        /// <param name="attributes">The attributes or null for (topic type) basic details.</param>
        /// <returns>Details instance.</returns>
        protected abstract T CreateDetails(ITopicDetailsAttributes attributes);
    }
}
