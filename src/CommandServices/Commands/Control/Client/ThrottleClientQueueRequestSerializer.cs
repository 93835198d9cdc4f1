/*
 * Adds the throttling fields to the session id request format. The base class receives the session
 * id serializer and passes the decoded session id to CompleteRead. CompleteWrite and CompleteRead
 * handle the throttler type code byte and then the 32-bit limit, in that order.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Enums;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class ThrottleClientQueueRequestSerializer : AbstractSessionIdRequestSerializer<ThrottleClientQueueRequest>
    {
        public ThrottleClientQueueRequestSerializer(SessionIdSerializer sessionIdSerializer) : base(sessionIdSerializer)
        {
        }

        protected override void CompleteWrite(Stream output, ThrottleClientQueueRequest value)
        {
            EncodedDataCodec.WriteByte(output, value.ThrottlerType.Code);
            EncodedDataCodec.WriteInt32(output, value.ThrottlingLimit);
        }

        protected override ThrottleClientQueueRequest CompleteRead(Stream input, IInternalSessionId sessionId)
        {
            // The type byte comes first, matching CompleteWrite; the limit follows as a plain
            // Int32 with no range check.
            ThrottlerType throttlerType = CodeEnum<ThrottlerType, byte>.FromCode(EncodedDataCodec.ReadByte(input));
            int throttlingLimit = EncodedDataCodec.ReadInt32(input);
            return new ThrottleClientQueueRequest(sessionId, throttlerType, throttlingLimit);
        }
    }
}
