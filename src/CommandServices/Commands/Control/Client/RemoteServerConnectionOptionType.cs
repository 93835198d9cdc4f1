using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Denotes the type of option for a <see cref="RemoteServer"/>.
    /// </summary>
    /// <seealso cref="RemoteServerConnectionOption"/>
    internal sealed class RemoteServerConnectionOptionType : ByteCodeEnum<RemoteServerConnectionOptionType>
    {
        /// <summary>
        /// The number of <see cref="RemoteServerConnectionOption"/>s.
        /// </summary>
        private const int NUM_OPTIONS = 8;

        /// <summary>
        /// Denotes the remote server connection option.
        /// </summary>
        private enum RemoteServerConnectionOptionTypeEnum
        {
            /// <summary>
            /// The reconnection timeout.
            /// </summary>
            RECONNECTION_TIMEOUT,
            /// <summary>
            /// The retry delay.
            /// </summary>
            RETRY_DELAY,
            /// <summary>
            /// The recovery buffer size.
            /// </summary>
            RECOVERY_BUFFER_SIZE,
            /// <summary>
            /// The input buffer size.
            /// </summary>
            INPUT_BUFFER_SIZE,
            /// <summary>
            /// The output buffer size.
            /// </summary>
            OUTPUT_BUFFER_SIZE,
            /// <summary>
            /// The maximum queue size.
            /// </summary>
            MAXIMUM_QUEUE_SIZE,
            /// <summary>
            /// The connection timeout.
            /// </summary>
            CONNECTION_TIMEOUT,
            /// <summary>
            /// The write timeout.
            /// </summary>
            WRITE_TIMEOUT
        }

        /// <summary>
        /// Gets the number of remote server connection options.
        /// </summary>
        /// <returns>The number of remote connection server options.</returns>
        public static int GetCount()
        {
            // Must stay equal to the number of option instances declared below, which is eight.
            return NUM_OPTIONS;
        }

        /// <summary>
        /// Gets the corresponding enumeration used in the API.
        /// </summary>
        /// <returns> the corresponding enumeration.</returns>
        public RemoteServerConnectionOption GetEnum()
        {
            // Converts the stored internal value back to the public option type.
            return (RemoteServerConnectionOption)INTERNAL_ENUM;
        }

        /// <summary>
        /// Converts the given corresponding values.
        /// </summary>
        /// <param name="type">An <see cref="RemoteServerConnectionOption"/> enum.</param>
        /// <param name="code">A code number.</param>
        private RemoteServerConnectionOptionType(RemoteServerConnectionOption type, int code)
        {
            INTERNAL_ENUM = type;
            // Codes must fit in a byte; larger values would be truncated.
            Code = (byte)code;
        }

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionOption.CONNECTION_TIMEOUT"/>.
        /// </summary>
        public static readonly RemoteServerConnectionOptionType CONNECTION_TIMEOUT =
            new RemoteServerConnectionOptionType(RemoteServerConnectionOption.CONNECTION_TIMEOUT, 1);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionOption.INPUT_BUFFER_SIZE"/>.
        /// </summary>
        public static readonly RemoteServerConnectionOptionType INPUT_BUFFER_SIZE =
            new RemoteServerConnectionOptionType(RemoteServerConnectionOption.INPUT_BUFFER_SIZE, 2);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionOption.MAXIMUM_QUEUE_SIZE"/>.
        /// </summary>
        public static readonly RemoteServerConnectionOptionType MAXIMUM_QUEUE_SIZE =
            new RemoteServerConnectionOptionType(RemoteServerConnectionOption.MAXIMUM_QUEUE_SIZE, 3);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionOption.OUTPUT_BUFFER_SIZE"/>.
        /// </summary>
        public static readonly RemoteServerConnectionOptionType OUTPUT_BUFFER_SIZE =
            new RemoteServerConnectionOptionType(RemoteServerConnectionOption.OUTPUT_BUFFER_SIZE, 4);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionOption.RECONNECTION_TIMEOUT"/>.
        /// </summary>
        public static readonly RemoteServerConnectionOptionType RECONNECTION_TIMEOUT =
            new RemoteServerConnectionOptionType(RemoteServerConnectionOption.RECONNECTION_TIMEOUT, 5);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionOption.RECOVERY_BUFFER_SIZE"/>.
        /// </summary>
        public static readonly RemoteServerConnectionOptionType RECOVERY_BUFFER_SIZE =
            new RemoteServerConnectionOptionType(RemoteServerConnectionOption.RECOVERY_BUFFER_SIZE, 6);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionOption.RETRY_DELAY"/>.
        /// </summary>
        public static readonly RemoteServerConnectionOptionType RETRY_DELAY =
            new RemoteServerConnectionOptionType(RemoteServerConnectionOption.RETRY_DELAY, 7);

        /// <summary>
        /// A type for <see cref="RemoteServerConnectionOption.WRITE_TIMEOUT"/>.
        /// </summary>
        public static readonly RemoteServerConnectionOptionType WRITE_TIMEOUT =
            new RemoteServerConnectionOptionType(RemoteServerConnectionOption.WRITE_TIMEOUT, 8);
    }
}
