/*
 * Template for serialisers of requests keyed by a session ID. This class always writes or reads
 * the ID first, and subclasses append or consume whatever follows through CompleteWrite and
 * CompleteRead. One session ID serialiser serves both directions, so a subclass's own fields
 * always sit after the ID on the wire.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Session;
    using EvteNex.ClientInterface.CommandServices.SessionImpl;
    using EvteNex.DiffusionCore.Serialisation;

    /// <summary>
    /// Abstract serialiser for a <see cref="AbstractSessionIdRequest"/>.
    /// </summary>
    internal abstract class AbstractSessionIdRequestSerialiser<T>
        : AbstractSerialiser<T>
        where T : AbstractSessionIdRequest
    {
        private readonly SessionIdSerialiser theSessionIdSerialiser;

        protected AbstractSessionIdRequestSerialiser(SessionIdSerialiser sessionIdSerialiser)
        {
            theSessionIdSerialiser = sessionIdSerialiser;
        }

        /// <inheritdoc/>
        public override void Write(System.IO.Stream output, T value)
        {
            theSessionIdSerialiser.Write(output, value.SessionId);
            CompleteWrite(output, value);
        }

        /// <inheritdoc/>
        protected override T ReadUnchecked(System.IO.Stream input)
        {
            var sessionId = theSessionIdSerialiser.Read(input);
            // The decoded ID is handed to the subclass, which must build the request from it and
            // read its own fields from the rest of the stream.
            return CompleteRead(input, sessionId);
        }

        /// <summary>
        /// Writes the required data.
        /// </summary>
        protected abstract void CompleteWrite(System.IO.Stream output, T value);

        /// <summary>
        /// Completes the deserialisation process.
        /// </summary>
        protected abstract T CompleteRead(System.IO.Stream input, ISessionId sessionId);
    }
}
