/*
 * Encodes a filter request as the filter string, then a presence byte and an optional string map
 * of properties to overwrite, then a presence byte and an optional key list of properties to
 * remove. Empty collections are sent as a single 0 byte and read back as shared read-only empty
 * instances, so decoded requests never hold null collections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// <see cref="SetSessionPropertiesFilterRequestSerializer" /> is an <see cref="ISerializer" /> used to serialize a
    /// <see cref="SetSessionPropertiesFilterRequest" /> for transmission.
    /// </summary>
    internal sealed class SetSessionPropertiesFilterRequestSerializer : AbstractSerializer<SetSessionPropertiesFilterRequest>
    {
        /// <summary>
        /// The empty (read-only) dictionary.
        /// </summary>
        private static readonly ReadOnlyDictionary<string, string> EMPTY_DICTIONARY = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());

        /// <summary>
        /// The empty (read-only) collection.
        /// </summary>
        private static readonly ReadOnlyCollection<string> EMPTY_COLLECTION = new ReadOnlyCollection<string>(new List<string>());

        public SetSessionPropertiesFilterRequestSerializer()
        {
        }

        public override void Write(Stream output, SetSessionPropertiesFilterRequest request)
        {
            EncodedDataCodec.WriteString(output, request.Filter);

            // Both collections must be non-null here, since Count is read without a check; an
            // empty map is sent as 0 with no map data.
            if (request.OverwriteProperties.Count == 0)
            {
                output.WriteByte(0);
            }
            else
            {
                output.WriteByte(1);
                WriteStringMap(output, request.OverwriteProperties);
            }

            if (request.RemoveProperties.Count == 0)
            {
                output.WriteByte(0);
                // Returning early leaves nothing after the 0 byte, as the remove list is the last
                // field.
                return;
            }

            output.WriteByte(1);
            WriteReadonlyStrings(output, request.RemoveProperties);
        }

        protected override SetSessionPropertiesFilterRequest ReadUnchecked(Stream input)
        {
            var filter = EncodedDataCodec.ReadString(input);
            IReadOnlyDictionary<string, string> overwriteProperties;
            IReadOnlyList<string> removeProperties;

            // Fields must be read in write order: filter, map option, map, list option, list.
            var mapOption = EncodedDataCodec.ReadByte(input);
            if (mapOption == 0)
            {
                // The same static instance is returned for every empty map; it wraps a dictionary
                // that no other code holds, so sharing it cannot carry changes between requests.
                overwriteProperties = EMPTY_DICTIONARY;
            }
            else if (mapOption == 1)
            {
                overwriteProperties = ReadStringMap(input);
            }
            else
            {
                // Only 0 and 1 are valid option bytes; anything else stops the read with an
                // exception.
                throw new InvalidDataException($"Invalid map option byte");
            }

            var listOption = EncodedDataCodec.ReadByte(input);
            if (listOption == 0)
            {
                removeProperties = EMPTY_COLLECTION;
            }
            else if (listOption == 1)
            {
                removeProperties = ReadStrings(input);
            }
            else
            {
                throw new InvalidDataException($"Invalid list option byte");
            }

            return new SetSessionPropertiesFilterRequest(filter, overwriteProperties, removeProperties);
        }
    }
}
