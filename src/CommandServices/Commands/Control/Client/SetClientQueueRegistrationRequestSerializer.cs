/*
 * Serializes conflation requests as the base session-id encoding followed by one flag byte, 1 for
 * true and 0 for false.
 */
using System.IO;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class SetClientQueueRegistrationRequestSerializer : AbstractSessionIdRequestSerializer<SetClientQueueConflationRequest>
    {
        public SetClientQueueRegistrationRequestSerializer(SessionIdSerializer sessionIdSerializer) : base(sessionIdSerializer)
        {
        }

        protected override void CompleteWrite(Stream output, SetClientQueueConflationRequest value)
        {
            EncodedDataCodec.WriteByte(output, (byte)(value.Conflate ? 1 : 0));
        }

        protected override SetClientQueueConflationRequest CompleteRead(Stream input, IInternalSessionId sessionId)
        {
            // Only a byte equal to 1 reads as true; 0 or any other value yields false rather than
            // an error.
            var conflate = EncodedDataCodec.ReadByte(input) == 1;
            return new SetClientQueueConflationRequest(sessionId, conflate);
        }
    }
}
