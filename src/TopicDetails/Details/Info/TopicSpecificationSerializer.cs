/*
 * Encodes a topic specification as a type byte, then a property count, then each key followed by
 * its value. ReadUnchecked rebuilds the specification in that order and wraps the properties in a
 * read-only dictionary. GetSize computes a length from the property count and the string lengths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TopicDetails.Details.Info;

internal sealed class TopicSpecificationSerializer : AbstractSerializer<ITopicSpecification> {
    /// <summary>
    /// Adds one for the type byte, four for the count and four for each of the 2n strings, plus the
    /// characters in every key and value. Example: the single property "ab"="cde" gives 1 + 4*3 + 5
    /// = 18.
    /// </summary>
    public static Int32 GetSize(ITopicSpecification value) {
        return 1 
            + 4 * (value.Properties.Count * 2 + 1) 
            + value.Properties.Sum(x => x.Key.Length + x.Value.Length);
    }

    protected override ITopicSpecification ReadUnchecked(Stream input) {
        var topicType = TopicTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
        int count = EncodedDataCodec.ReadInt32(input);
        // A negative count is refused before any properties are read; zero gives an empty property
        // set.
        if (count < 0) {
            throw new InvalidDataException(string.Format("Invalid topic property count: {0}", (Object)count));
        }
        var dictionary = new Dictionary<String, String>();
        for (Int32 index = 0; index < count; ++index) {
            // C# evaluates arguments left to right, so the key is read before its value.
            // Dictionary.Add throws on a duplicate key.
            dictionary.Add(
                EncodedDataCodec.ReadString(input), 
                EncodedDataCodec.ReadString(input));
        }
        return new TopicSpecification(topicType, new ReadOnlyDictionary<String, String>(dictionary));
    }

    public override void Write(Stream output, ITopicSpecification value) {
        // The type byte goes first because ReadUnchecked reads it before the count.
        output.WriteByte(TopicTypeConverter.ToByte(value.Type));
        EncodedDataCodec.WriteInt32(output, value.Properties.Count);
        foreach (var property in value.Properties) {
            EncodedDataCodec.WriteString(output, property.Key);
            EncodedDataCodec.WriteString(output, property.Value);
        }
    }
}
