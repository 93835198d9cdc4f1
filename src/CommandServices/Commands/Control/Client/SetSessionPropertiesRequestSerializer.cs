/*
 * Encodes a property-setting request after the base session-id encoding: a presence byte and an
 * optional string map of properties to set, then a presence byte and an optional list of keys to
 * remove. Empty collections travel as a lone 0 byte and come back as shared read-only empty
 * instances, so a decoded request never holds null collections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal sealed class SetSessionPropertiesRequestSerializer : AbstractSessionIdRequestSerializer<SetSessionPropertiesRequest>
    {
        /// <summary>
        /// The empty (read-only) dictionary.
        /// </summary>
        private static readonly ReadOnlyDictionary<string, string> EMPTY_DICTIONARY = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());

        /// <summary>
        /// The empty (read-only) collection.
        /// </summary>
        private static readonly ReadOnlyCollection<string> EMPTY_COLLECTION = new ReadOnlyCollection<string>(new List<string>());

        public SetSessionPropertiesRequestSerializer(SessionIdSerializer sessionIdSerializer) : base(sessionIdSerializer)
        {
        }

        protected override void CompleteWrite(Stream output, SetSessionPropertiesRequest request)
        {
            // An empty map writes only the 0 byte; callers must supply non-null collections
            // because Count is read directly.
            if (request.OverwriteProperties.Count == 0)
            {
                EncodedDataCodec.WriteByte(output, 0);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 1);
                WriteStringMap(output, request.OverwriteProperties);
            }

            if (request.RemoveProperties.Count == 0)
            {
                EncodedDataCodec.WriteByte(output, 0);
                // The remove list is the last field, so nothing follows its 0 byte.
                return;
            }

            EncodedDataCodec.WriteByte(output, 1);
            WriteReadonlyStrings(output, request.RemoveProperties);
        }

        /// <summary>
        /// The session id is handed in by the base serializer; this method reads only the fields
        /// CompleteWrite produced, in the same order.
        /// </summary>
        protected override SetSessionPropertiesRequest CompleteRead(Stream input, IInternalSessionId sessionId)
        {
            IReadOnlyDictionary<string, string> properties;
            IReadOnlyList<string> removeProperties;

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
                // Option bytes other than 0 or 1 end the read with an exception instead of
                // guessing a layout.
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

            return new SetSessionPropertiesRequest(sessionId, properties, removeProperties);
        }
    }
}
