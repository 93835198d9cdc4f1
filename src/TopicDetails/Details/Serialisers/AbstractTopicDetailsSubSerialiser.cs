/*
 * Turns topic details to and from a layered byte form: a schema option byte, the schema, an
 * attributes option byte, then the attributes. Write and ReadUnchecked walk these layers in the
 * same order. Subclasses fill fixed points through the abstract and virtual hooks, so any bytes a
 * subclass writes in a hook must be read back by its matching read hook.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.DiffusionCore.Serialisation.Common;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    internal abstract class AbstractTopicDetailsSubSerialiser<T> : AbstractSerialiser<T> where T : ITopicDetails
    {
        private readonly TopicPropertiesSerialiser theTopicPropertiesSerialiser;
        private readonly BooleanSerialiser theBooleanSerialiser;

        /// <summary>
        /// Called at the point where Write called WriteSchema, so it must consume exactly the bytes
        /// WriteSchema produced.
        /// </summary>
        protected abstract ITopicDetailsSchema ReadSchema(Stream input);
        protected abstract ITopicDetailsAttributes ReadAttributes(Stream input, BaseAttributes baseAttributes);
        /// <summary>
        /// Returned for option byte 0, when the stream holds neither schema nor attributes.
        /// </summary>
        protected abstract T basicDetails();
        protected abstract T CreateDetails(ITopicDetailsSchema schema, ITopicDetailsAttributes attributes);

        protected AbstractTopicDetailsSubSerialiser(TopicPropertiesSerialiser topicPropertiesSerialiser, 
            BooleanSerialiser booleanSerialiser)
        {
            theTopicPropertiesSerialiser = topicPropertiesSerialiser;
            theBooleanSerialiser = booleanSerialiser;
        }

        protected bool ReadBoolean(Stream input)
        {
            return theBooleanSerialiser.Read(input);
        }

        /// <summary>
        /// Writes nothing by default, so a subclass that keeps this default must also read nothing
        /// in ReadSchema.
        /// </summary>
        protected virtual void WriteSchema(Stream output, ITopicDetailsSchema schema)
        {
        }

        protected virtual void WriteAdditionalAttributes(Stream output, ITopicDetailsAttributes attributes)
        {
        }

        protected void WriteBoolean(Stream output, bool value)
        {
            theBooleanSerialiser.Write(output, value);
        }

        public override void Write(Stream output, T value)
        {
            var level = value.Level;
            // BASIC writes a single byte 0. SCHEMA writes 1, the schema, then 0. Any other level
            // writes 1, the schema, 1, then the attributes.
            if (level == TopicDetailsLevel.BASIC)
            {
                EncodedDataCodec.WriteByte(output, 0);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 1);

                WriteSchema(output, value.Schema);

                if (level == TopicDetailsLevel.SCHEMA)
                {
                    EncodedDataCodec.WriteByte(output, 0);
                }
                else
                {
                    EncodedDataCodec.WriteByte(output, 1);

                    var attributes = value.Attributes;
                    WriteCommonAttributes(output, attributes);
                    WriteAdditionalAttributes(output, attributes);
                }
            }
        }

        protected override T ReadUnchecked(Stream input)
        {
            var option = EncodedDataCodec.ReadByte(input);
            // Each option byte must be 0 or 1; any other value, such as 2, raises an IOException.
            if (option == 0)
            {
                return basicDetails();
            }
            if (option != 1)
            {
                throw new System.IO.IOException("Invalid schema option.");
            }

            var schema = ReadSchema(input);

            option = EncodedDataCodec.ReadByte(input);
            if (option == 0)
            {
                // Schema-level details carry no attributes, so null is passed.
                return CreateDetails(schema, null);
            }
            if (option != 1)
            {
                throw new System.IO.IOException("Invalid attributes option.");
            }
            var attributes = ReadAttributes(input);
            return CreateDetails(schema, attributes);
        }

        private void WriteCommonAttributes(Stream output, ITopicDetailsAttributes attributes)
        {
            // The leading true fills the slot that ReadAttributes reads and discards.
            WriteBoolean(output, true);
            WriteBoolean(output, attributes.TidiesOnUnsubscribe);
            EncodedDataCodec.WriteString(output, attributes.Reference);

            // The topic properties are written only when the attributes are a
            // TopicDetailsAttributes.
            if (attributes is TopicDetailsAttributes detailsAttributes)
            {
                theTopicPropertiesSerialiser.Write(output, detailsAttributes.TopicProperties);
            }
        }

        /// <summary>
        /// Reads the common attributes in the order WriteCommonAttributes writes them, then hands
        /// them to the subclass overload, which reads any extra fields.
        /// </summary>
        private ITopicDetailsAttributes ReadAttributes(Stream input)
        {
            ReadBoolean(input); // Not used
            var tidies = ReadBoolean(input);
            var reference = EncodedDataCodec.ReadString(input);
            var topicProperties = theTopicPropertiesSerialiser.Read(input);
            return ReadAttributes(input, 
                new BaseAttributes(tidies, reference, topicProperties));
        }
    }
}
