using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Denotes the type of connection state for a <see cref="RemoteServer"/>.
    /// </summary>
    /// <seealso cref="RemoteServerConnectionState"/>
    internal sealed class RemoteServerConnectionStateType : ByteCodeEnum<RemoteServerConnectionStateType>
    {
        /// <summary>
        /// The number of <see cref="RemoteServerConnectionState"/>s.
        /// </summary>
        private const int NUM_STATES = 5;

        /// <summary>
        /// Denotes the remote server connection state.
        /// </summary>
        private enum RemoteServerConnectionStateTypeEnum
        {
            /// <summary>
            /// The remote server connection is in an inactive state.
            /// </summary>
            INACTIVE,

            /// <summary>
            /// The remote server connection is connected.
            /// </summary>
            CONNECTED,

            /// <summary>
            /// The remote server connection is retrying.
            /// </summary>
            RETRYING,

            /// <summary>
            /// The remote server connection has failed.
            /// </summary>
            FAILED,

            /// <summary>
            /// Denotes that this server is not present in the CheckRemoteServerRequest.
            /// </summary>
            MISSING
        }

        /// <summary>
        /// Gets the number of remote server connection states.
        /// </summary>
        /// <returns> the number of remote connection server states</returns>
        public static int GetCount()
        {
            // Must stay equal to the number of state instances declared below, which is five.
            return NUM_STATES;
        }

        /// <summary>
        /// Gets the corresponding enumeration used in the API.
        /// </summary>
        /// <returns> the corresponding enumeration.</returns>
        public RemoteServerConnectionState GetEnum()
        {
            // Converts the stored internal value back to the public state type.
            return (RemoteServerConnectionState)INTERNAL_ENUM;
        }

        /// <summary>
        /// Converts the corresponding values.
        /// </summary>
        /// <param name="type">the remote server connection state enum.</param>
        /// <param name="code">a code number.</param>
        private RemoteServerConnectionStateType(RemoteServerConnectionState type, int code)
        {
            INTERNAL_ENUM = type;
            // Codes must fit in a byte; larger values would be truncated.
            Code = (byte)code;
        }

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionState.INACTIVE"/>.
        /// </summary>
        public static readonly RemoteServerConnectionStateType INACTIVE =
            new RemoteServerConnectionStateType(RemoteServerConnectionState.INACTIVE, 0);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionState.CONNECTED"/>.
        /// </summary>
        public static readonly RemoteServerConnectionStateType CONNECTED =
            new RemoteServerConnectionStateType(RemoteServerConnectionState.CONNECTED, 1);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionState.RETRYING"/>.
        /// </summary>
        public static readonly RemoteServerConnectionStateType RETRYING =
            new RemoteServerConnectionStateType(RemoteServerConnectionState.RETRYING, 2);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionState.FAILED"/>.
        /// </summary>
        public static readonly RemoteServerConnectionStateType FAILED =
            new RemoteServerConnectionStateType(RemoteServerConnectionState.FAILED, 3);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionState.MISSING"/>.
        /// </summary>
        public static readonly RemoteServerConnectionStateType MISSING =
            new RemoteServerConnectionStateType(RemoteServerConnectionState.MISSING, 4);
    }
}
