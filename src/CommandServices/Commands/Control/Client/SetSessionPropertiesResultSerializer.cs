/*
 * Encodes a properties result as a presence byte and an optional string map of changed properties,
 * followed by a presence byte and an optional key list of new properties, and decodes the same
 * layout back into a result. Empty collections are sent as a single 0 byte and restored as shared
 * read-only empty instances, so decoded results never hold null collections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// <see cref="SetSessionPropertiesResultSerializer" /> is an <see cref="ISerializer" /> used to serialize a
    /// <see cref="SetSessionPropertiesResult" /> for transmission.
    /// </summary>
    internal sealed class SetSessionPropertiesResultSerializer : AbstractSerializer<SetSessionPropertiesResult>
    {
        /// <summary>
        /// The empty (read-only) dictionary.
        /// </summary>
        private static readonly ReadOnlyDictionary<string, string> EMPTY_DICTIONARY = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());

        /// <summary>
        /// The empty (read-only) collection.
        /// </summary>
        private static readonly ReadOnlyCollection<string> EMPTY_COLLECTION = new ReadOnlyCollection<string>(new List<string>());

        public SetSessionPropertiesResultSerializer()
        {
        }

        public override void Write(Stream output, SetSessionPropertiesResult request)
        {
            // ChangeProperties and NewProperties must both be non-null, since their counts are
            // read without checks.
            if (request.ChangeProperties.Count == 0)
            {
                EncodedDataCodec.WriteByte(output, 0);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 1);
                WriteStringMap(output, request.ChangeProperties);
            }

            if (request.NewProperties.Count == 0)
            {
                EncodedDataCodec.WriteByte(output, 0);
                // New keys are the last field, so an empty list ends the output after its 0 byte.
                return;
            }
            EncodedDataCodec.WriteByte(output, 1);
            WriteReadonlyStrings(output, request.NewProperties);
        }

        protected override SetSessionPropertiesResult ReadUnchecked(Stream input)
        {
            IReadOnlyDictionary<string, string> properties;
            IReadOnlyList<string> newProperties;

            // The map option and map come first, matching Write; reading the list first would
            // misparse the stream.
            var mapOption = EncodedDataCodec.ReadByte(input);
            if (mapOption == 0)
            {
                properties = EMPTY_DICTIONARY;
            }
            else if (mapOption == 1)
            {
                properties = ReadStringMap(input);
            }
            else
            {
                // Only 0 and 1 are accepted as option bytes; other values raise
                // InvalidDataException.
                throw new InvalidDataException($"Invalid map option byte");
            }

            var listOption = EncodedDataCodec.ReadByte(input);
            if (listOption == 0)
            {
                newProperties = EMPTY_COLLECTION;
            }
            else if (listOption == 1)
            {
                // A 1 byte means the key list follows, and ReadStrings consumes it.
                newProperties = ReadStrings(input);
            }
            else
            {
                throw new InvalidDataException($"Invalid list option byte");
            }

            return new SetSessionPropertiesResult(properties, newProperties);
        }
    }
}
