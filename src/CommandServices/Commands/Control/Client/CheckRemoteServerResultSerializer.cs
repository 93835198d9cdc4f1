using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serializes and deserializes <see cref="CheckRemoteServerResult"/> objects to and
    /// from the protocol, enforcing and requiring the type codes as they
    /// appear in the protocol.
    /// This class is threadsafe.
    /// </summary>
    internal sealed class CheckRemoteServerResultSerializer :
        AbstractSerializer<CheckRemoteServerResult>
    {
        /// <see cref="AbstractSerializer{T}.Write(Stream, T)"/>
        public override void Write(Stream output, CheckRemoteServerResult value)
        {
            // The state code is written plus one, so INACTIVE (code 0) goes out as byte 1 and
            // MISSING (code 4) as byte 5.
            EncodedDataCodec.WriteByte(
                output,
                (byte)(GetRemoteServerConnectionStateType(value.ConnectionState).Code + 1));
            EncodedDataCodec.WriteString(
                output,
                value.FailureMessage);
        }

        /// <summary>
        /// Helper to get the internal state type.
        /// </summary>
        /// <param name="value">the corresponding state of the remote server connection.</param>
        /// <returns>an associated <see cref="RemoteServerConnectionStateType"/> enum.</returns>
        private RemoteServerConnectionStateType GetRemoteServerConnectionStateType(RemoteServerConnectionState value)
        {
            // Any state without an entry in the map is rejected with an ArgumentException.
            if (!map.TryGetValue(value, out RemoteServerConnectionStateType type))
            {
                throw new System.ArgumentException("Invalid remote server connection option");
            }
            return type;
        }

        /// <see cref="AbstractSerializer{T}.ReadUnchecked(Stream)"/>
        protected override CheckRemoteServerResult ReadUnchecked(Stream input)
        {
            // Reverses the plus-one shift. A zero byte wraps to 255 through the byte cast and then
            // fails the code lookup.
            var type = (byte)(EncodedDataCodec.ReadByte(input) - 1);
            // The message is read after the state byte, matching the order in Write.
            var failureMessage = EncodedDataCodec.ReadString(input);
            return new CheckRemoteServerResult(
                CodeEnum<RemoteServerConnectionStateType, byte>.FromCode(type).GetEnum(),
                failureMessage);
        }

        /// <summary>
        /// Maps RemoteServerConnectionState to RemoteServerConnectionStateType.
        /// </summary>
        private readonly Dictionary<RemoteServerConnectionState, RemoteServerConnectionStateType>
            map = new Dictionary<RemoteServerConnectionState, RemoteServerConnectionStateType>()
            {
                {
                    RemoteServerConnectionState.INACTIVE,
                    RemoteServerConnectionStateType.INACTIVE
                },
                {
                    RemoteServerConnectionState.CONNECTED,
                    RemoteServerConnectionStateType.CONNECTED
                },
                {
                    RemoteServerConnectionState.RETRYING,
                    RemoteServerConnectionStateType.RETRYING
                },
                {
                    RemoteServerConnectionState.FAILED,
                    RemoteServerConnectionStateType.FAILED
                },
                {
                    RemoteServerConnectionState.MISSING,
                    RemoteServerConnectionStateType.MISSING
                }
            };
    }
}
