/*
 * Serialises a queue conflation request: the session id is handled through the base class, and
 * these hooks add or read one byte for the conflate flag.
 */
using System.IO;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// A serialiser for a SetClientQueueConflationRequest.
    /// </summary>
    internal class
        SetClientQueueRegistrationRequestSerialiser : AbstractSessionIdRequestSerialiser<SetClientQueueConflationRequest>
    {
        public SetClientQueueRegistrationRequestSerialiser(SessionIdSerialiser sessionIdSerialiser)
            : base(sessionIdSerialiser)
        {
        }

        protected override void CompleteWrite(
            Stream output,
            SetClientQueueConflationRequest value)
        {
            // True is written as 1 and false as 0.
            EncodedDataCodec.WriteByte(output, (byte)(value.Conflate ? 1 : 0));
        }

        protected override SetClientQueueConflationRequest CompleteRead(
            Stream input,
            ISessionId sessionId)
        {
            // Only the exact byte 1 reads as true; 0 or any other value reads as false, so 2 comes
            // back as not conflating.
            var conflate = EncodedDataCodec.ReadByte(input) == 1;

            // The session id passed in is cast to IInternalSessionId, the type the request
            // constructor takes.
            return new SetClientQueueConflationRequest(
                (IInternalSessionId)sessionId,
                conflate);
        }
    }
}
