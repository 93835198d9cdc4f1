/*
 * Serialises a filter-based session properties request as the filter string followed by two
 * optional sections. Each section starts with a flag byte: 0 means it is empty, and 1 means a body
 * follows. The first body is a map of properties to overwrite, and the second is a list of
 * property names to remove. An empty section takes one byte and is read back as a shared empty
 * read-only instance. Flag values other than 0 and 1 make reading fail with InvalidDataException.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// A serialiser for a SetSessionPropertiesFilterRequest.
    /// </summary>
    internal sealed class SetSessionPropertiesFilterRequestSerialiser:
        AbstractSerialiser<SetSessionPropertiesFilterRequest>
    {
        /// <summary>
        /// The one read-only empty map returned for every request whose overwrite flag is 0, so an
        /// empty section needs no new map.
        /// </summary>
        private static readonly ReadOnlyDictionary<string, string> EMPTY_DICTIONARY =
            new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());
        /// <summary>
        /// The one read-only empty list returned for every request whose remove flag is 0.
        /// </summary>
        private static readonly ReadOnlyCollection<string> EMPTY_COLLECTION =
            new ReadOnlyCollection<string>(new List<string>());

        public SetSessionPropertiesFilterRequestSerialiser()
            : base() { }

        public override void Write(Stream output, SetSessionPropertiesFilterRequest request)
        {
            EncodedDataCodec.WriteString(output, request.Filter);
            // An empty map is written as flag 0 with no body; for example, no overwrites and two
            // removals gives the filter, 0x00, 0x01, then the two names.
            if (request.OverwriteProperties.Count == 0)
            {
                output.WriteByte(0x00);
            }
            else
            {
                output.WriteByte(0x01);
                WriteStringMap(output, request.OverwriteProperties);
            }
            // Written after the overwrite section because the reader reads the remove flag second.
            if (request.RemoveProperties.Count == 0)
            {
                output.WriteByte(0x00);
            }
            else
            {
                output.WriteByte(0x01);
                WriteReadonlyStrings(output, request.RemoveProperties);
            }
        }

        protected override SetSessionPropertiesFilterRequest ReadUnchecked(Stream input)
        {
            string filter = EncodedDataCodec.ReadString(input);
            IReadOnlyDictionary<string, string> overwriteProperties;
            IReadOnlyList<string> removeProperties;

            // The flags are read in the order they were written: the overwrite flag and map first,
            // then the remove flag and list.
            var overwriteFlag = EncodedDataCodec.ReadByte(input);
            if (overwriteFlag == 0x00)
            {
                overwriteProperties = EMPTY_DICTIONARY;
            }
            else if (overwriteFlag == 0x01)
            {
                overwriteProperties = ReadStringMap(input);
            }
            else
            {
                // Any overwrite flag other than 0 or 1 stops the read before the remove section.
                throw new InvalidDataException("Invalid map option byte");
            }

            var removeFlag = EncodedDataCodec.ReadByte(input);
            if (removeFlag == 0x00)
            {
                removeProperties = EMPTY_COLLECTION;
            }
            else if (removeFlag == 0x01)
            {
                removeProperties = ReadStrings(input);
            }
            else
            {
                // Any remove flag other than 0 or 1 stops the read.
                throw new InvalidDataException("Invalid list option byte");
            }

            return new SetSessionPropertiesFilterRequest(
                filter,
                overwriteProperties,
                removeProperties);
        }
    }
}
