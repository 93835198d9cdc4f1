/*
 * Serialises a throttle request: the session id is handled through the base class, then these
 * hooks write or read the throttler type's byte code and a 32-bit throttling limit.
 */
using System.IO;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.ClientInterface.Client.Enums;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// A serialiser for a ThrottleClientQueueRequest.
    /// </summary>
    internal class ThrottleClientQueueRequestSerialiser : AbstractSessionIdRequestSerialiser<ThrottleClientQueueRequest>
    {
        public ThrottleClientQueueRequestSerialiser(SessionIdSerialiser sessionIdSerialiser)
            : base(sessionIdSerialiser)
        {
        }

        protected override void CompleteWrite(Stream output, ThrottleClientQueueRequest value)
        {
            // The type code byte must come before the limit, since CompleteRead reads them in this
            // order.
            EncodedDataCodec.WriteByte(output, value.ThrottlerType.Code);
            EncodedDataCodec.WriteInt32(output, value.ThrottlingLimit);
        }

        protected override ThrottleClientQueueRequest CompleteRead(Stream input, ISessionId sessionId)
        {
            // The byte is mapped back to a ThrottlerType through its code, and the limit follows
            // it.
            var throttlerType = CodeEnum<ThrottlerType, byte>.FromCode(EncodedDataCodec.ReadByte(input));
            var limit = EncodedDataCodec.ReadInt32(input);

        // The session id passed in is cast to IInternalSessionId, the type the request constructor
        // takes.
        return new ThrottleClientQueueRequest((IInternalSessionId)sessionId, throttlerType, limit);
    }
}
}
