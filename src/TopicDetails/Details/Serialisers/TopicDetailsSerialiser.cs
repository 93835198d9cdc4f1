/*
 * Writes topic details as an option byte, 0 for the NONE singleton and 1 otherwise. For 1, it then
 * writes a topic type byte and the bytes of the sub-serialiser registered for that type. Reading
 * mirrors this, picking the sub-serialiser from the decoded type.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Common;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    /// <summary>
    /// Special-purpose serialiser for topic details.
    /// </summary>
    internal sealed class TopicDetailsSerialiser : AbstractSerialiser<IInternalTopicDetails>
    {
        /// <summary>
        /// Its entries are static, so every instance shares the same table.
        /// </summary>
        private readonly TopicDetailsSubSerialisers theSubSerialisers;

        public TopicDetailsSerialiser()
        {
            theSubSerialisers = new TopicDetailsSubSerialisers();
        }

        public override void Write(Stream output, IInternalTopicDetails value)
        {
            // This is a reference comparison, so only the NONE instance itself is written as
            // absent.
            if (value == TopicDetails.NONE)
            {
                EncodedDataCodec.WriteByte(output, 0); // Option
                return;
            }

            EncodedDataCodec.WriteByte(output, 1); // Option

            var topicType = value.Type;
            // The lookup happens before the type byte is written. An unsupported type therefore
            // throws after the option byte 1 has been written, but before any type byte reaches
            // the stream.
            var serialiser = theSubSerialisers.GetSubSerialiser(topicType);
            EncodedDataCodec.WriteByte(output, TopicTypeConverter.ToByte(topicType));
            serialiser.Write(output, value);
        }

        protected override IInternalTopicDetails ReadUnchecked(Stream input)
        {
            byte topicDetailsType;
            switch (topicDetailsType = EncodedDataCodec.ReadByte(input))
            {
                case 0:
                    return TopicDetails.NONE;
                case 1:
                    TopicType topicType;
                    try
                    {
                        topicType = TopicTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
                    }
                    catch (ArgumentException e)
                    {
                        throw new InvalidDataException(e.Message, e);
                    }

                    // The as cast yields null, rather than throwing, if the sub-serialiser's
                    // result is not IInternalTopicDetails.
                    return theSubSerialisers.GetSubSerialiser(topicType).Read(input) as IInternalTopicDetails;

                default:
                    // Any option byte other than 0 or 1, for example 2, throws.
                    throw new Exception(string.Format("Invalid option value {0}", topicDetailsType));
            }
        }
    }
}
