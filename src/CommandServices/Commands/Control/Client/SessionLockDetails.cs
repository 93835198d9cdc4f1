/*
 * Carries the lock details for a session, made up of a server name, a session ID and a sequence
 * number, and moves them over the wire. SessionLockDetailsSerializer writes the name, then the
 * session ID through the injected SessionIdSerializer, then an Int64 sequence, and reads them back
 * in that same order. Two instances are equal only when all three values match.
 */
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System.IO;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class SessionLockDetails : ISessionLockDetails
    {
        public string ServerName { get; set; }
        /// <summary>
        /// This property is typed as ISessionId with a public setter, but the serializer casts it
        /// back to IInternalSessionId, so any value set here must implement that interface to be
        /// written.
        /// </summary>
        public ISessionId SessionId { get; set; }
        /// <summary>
        /// The sequence is fixed by the constructor.
        /// </summary>
        public long Sequence { get; private set; }

        public SessionLockDetails(string serverName, IInternalSessionId sessionId, long sequence)
        {
            ServerName = serverName;
            SessionId = sessionId;
            Sequence = sequence;
        }
      
        public override bool Equals(object obj)
        {
            if ( this == obj )
            {
                return true;
            }
 
            var details = obj as SessionLockDetails;

            // The names are compared with string Equals, which is ordinal and case-sensitive.
            return details != null &&
                    ServerName.Equals(details.ServerName) &&
                    SessionId.Equals(details.SessionId) &&
                    Sequence == details.Sequence;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine
            (
                ServerName.GetHashCode(),
                SessionId.GetHashCode(),
                Sequence.GetHashCode()
            );
        }

        public override string ToString()
        {
            // A null SessionId prints as empty text.
            return "SessionLockDetails [Server=" + ServerName +
                    ", SessionId=" + SessionId?.ToString() +
                    ", Sequence=" + Sequence + "]";
        }
    }

    /// <summary>
    ///     Serializer for <see cref="SessionLockDetails"/>.
    /// </summary>
    /// <since>6.2</since>
    internal sealed class SessionLockDetailsSerializer : AbstractSerializer<SessionLockDetails>
    {
        private readonly SessionIdSerializer sessionIdSerializer;

        /// <summary>
        /// Constructor
        /// </summary>
        public SessionLockDetailsSerializer(SessionIdSerializer sessionIdSerializer)
        {
            this.sessionIdSerializer = sessionIdSerializer;
        }

        /// <summary>
        ///    {@inheritDoc}
        /// </summary>
        public override void Write(Stream output, SessionLockDetails details)
        {
            EncodedDataCodec.WriteString(output, details.ServerName);
            // Throws InvalidCastException if SessionId does not implement IInternalSessionId.
            sessionIdSerializer.Write(output, (IInternalSessionId)details.SessionId);
            EncodedDataCodec.WriteInt64(output, details.Sequence);

        }

        /// <summary>
        ///    {@inheritDoc}
        /// </summary>
        protected override SessionLockDetails ReadUnchecked(Stream input)
        {
            // C# evaluates arguments left to right, so the three reads happen in wire order: name,
            // session ID, then sequence. Reordering the arguments would misread the stream.
            return new SessionLockDetails
            (
                EncodedDataCodec.ReadString(input),
                sessionIdSerializer.Read(input),
                EncodedDataCodec.ReadInt64(input)
            );
        }
    }
}
