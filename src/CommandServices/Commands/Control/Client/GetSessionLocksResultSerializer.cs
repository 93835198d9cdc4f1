/*
 * Encodes GetSessionLocksResult as an Int32 entry count, followed by each key string and its
 * details, written through the injected SessionLockDetailsSerializer. Reading rebuilds a new
 * Dictionary from that layout. The stream carries no field tags, so the writer and reader must
 * keep the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal sealed class GetSessionLocksResultSerializer :
        AbstractSerializer<GetSessionLocksResult>
    {
        private readonly SessionLockDetailsSerializer sessionLockDetailsSerializer;

        public GetSessionLocksResultSerializer(SessionLockDetailsSerializer sessionLockDetailsSerializer)
        {
            this.sessionLockDetailsSerializer = sessionLockDetailsSerializer;
        }

        public override void Write(Stream output, GetSessionLocksResult result)
        {
            WriteMap(output, result.Details);
        }

        private void WriteMap(Stream output, IReadOnlyDictionary<string, ISessionLockDetails> map)
        {
            // The count comes first so the reader knows how many key/details pairs follow.
            EncodedDataCodec.WriteInt32(output, map.Count);

            foreach (var entry in map)
            {
                EncodedDataCodec.WriteString(output, entry.Key);
                // Each value must be the concrete SessionLockDetails type, otherwise the cast
                // throws.
                sessionLockDetailsSerializer.Write(output, (SessionLockDetails)entry.Value);
            }
        }

        protected override GetSessionLocksResult ReadUnchecked(Stream input)
        {
            return new GetSessionLocksResult(ReadMap(input));
        }

        private Dictionary<string, ISessionLockDetails> ReadMap(Stream input)
        {
            var resultMap = new Dictionary<string, ISessionLockDetails>();
            var size = EncodedDataCodec.ReadInt32(input);

            // A count of zero or less runs no iterations and yields an empty map.
            for (var i = 0; i < size; i++)
            {
                var key = EncodedDataCodec.ReadString(input);
                var value = sessionLockDetailsSerializer.Read(input);

                // Add throws ArgumentException if the stream repeats a key.
                resultMap.Add(key, value);
            }

            return resultMap;
        }
    }
}
