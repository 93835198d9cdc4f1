using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using EvteNex.DiffusionCore.Utilities;

namespace EvteNex.DiffusionCore
{
    /// <summary>
    /// Represents the different transports that can be used by Diffusion clients and the server
    /// to communicate with each other.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Deprecated: This class was only used by the deprecated IClientSummary interface. This class will be 
    /// removed in a future release.
    /// </para>
    /// <para>
    /// Some transport types are fully duplex and allow 2 way communication between a server and client. Other
    /// transport types are simplex and only support unidirectional communication.
    /// </para>
    /// <para>
    /// Diffusion automatically selects the most appropriate transport type depending on the situation. End user
    /// migration away from a client/server communication link after a transport failure is handled automatically
    /// by both client (and server). The Diffusion server has to be configured (via Diffusion.properties) to
    /// allow clients to use particular transport types.
    /// </para>
    /// </remarks>
    [Obsolete("TransportType is only used by the IClientSummary interface which is also deprecated. This class will be removed in a future release.")]
    public class TransportType :
        AdvancedEnum<TransportType>
    {
        // DO NOT CHANGE DEFINITION
        enum TransportTypeEnum
        {
            /// <summary>
            /// The websocket transport.  This is a duplex long-lived low-latency HTML5-based transport
            /// that is both browser and proxy friendly. It is the preferred transport for web based clients
            /// and is useful due socket-like semantics and low overhead.
            /// </summary>
            WEBSOCKET,
            /// <summary>
            /// The HTTP long-poll transport. This is a duplex transport that can be used when sockets are
            /// not available or desirable. It is generally used by servers as a fallback option if the
            /// preferred transport type is unavailable for some reason.
            /// </summary>
            HTTP_LONG_POLL,
            /// <summary>
            /// The long-poll transport that can be used in iFrame based scenarios.  It is a duplex long-
            /// lived low-latency HTTP-based transport that is suited to web-based applications that
            /// typically make use of iFrame.
            /// </summary>
            IFRAME_LONG_POLL,
            /// <summary>
            /// The streaming transport that can be used in iFrame based scenarios.  It is a duplex long-
            /// lived low-latency HTTP-based transport that is suited to web-based applications that
            /// typically make use of iFrame.
            /// </summary>
            IFRAME_STREAMING,
            /// <summary>
            /// The Diffusion Protocol Transport.  This is a Diffusion-specific custom transport that is
            /// lightweight and low latency and is ideally suited for Diffusion desktop, mobile and
            /// embedded clients.
            /// </summary>
            DPT,
            /// <summary>
            /// The HTTP Callback transport.  This is a simplex primarily used for server-to-server
            /// communication in support of other communication in support of the "request" and
            /// "record" Diffusion message streams.  This transport is generally not used client-side.
            /// </summary>
            HTTPC,
            /// <summary>
            /// The HTTP Callback Duplex Stream transport.  This is a duplex transport primarily used
            /// for server-to-server but can also be used client-side if required.
            /// </summary>
            HTTPC_DUPLEX,
            /// <summary>
            /// Represents an unknown, unspecified or unsupported transport type
            /// </summary>
            OTHER
        };

        /// <summary>
        /// Return the unique single byte code that is used to encode and decode instances of this enumeration.
        /// </summary>
        /// <remarks>
        /// Whilst the toString() and values() methods are used to display enumeration values, the code value
        /// is used to encode and decode enumeration values in protocol messages.
        /// </remarks>
        /// <returns>the unique single octet code for this enumeration.</returns>
        public byte Code { get; private set; }

        /// <summary>
        /// Each code must be unique and within 0 to 255, because the byte cast would silently wrap
        /// a larger value and FromCode builds a dictionary keyed by code.
        /// </summary>
        TransportType(TransportTypeEnum type, int code)
        {
            this.INTERNAL_ENUM = type;
            this.Code = (byte)code;
        }

        /// <summary>
        /// The websocket transport.
        /// </summary>
        public static readonly TransportType WEBSOCKET = new TransportType(TransportTypeEnum.WEBSOCKET, 0);
        /// <summary>
        /// The HTTP long-poll transport.
        /// </summary>
        public static readonly TransportType HTTP_LONG_POLL = new TransportType(TransportTypeEnum.HTTP_LONG_POLL, 1);
        /// <summary>
        /// The iFrame long-poll transport.
        /// </summary>
        public static readonly TransportType IFRAME_LONG_POLL = new TransportType(TransportTypeEnum.IFRAME_LONG_POLL, 2);
        /// <summary>
        /// The iFrame streaming transport.
        /// </summary>
        public static readonly TransportType IFRAME_STREAMING = new TransportType(TransportTypeEnum.IFRAME_STREAMING, 3);
        /// <summary>
        /// The Diffusion Protocol Transport.
        /// </summary>
        public static readonly TransportType DPT = new TransportType(TransportTypeEnum.DPT, 4);
        /// <summary>
        /// The HTTP Callback transport.
        /// </summary>
        public static readonly TransportType HTTPC = new TransportType(TransportTypeEnum.HTTPC, 5);
        /// <summary>
        /// The HTTP Callback Duplex Stream transport.
        /// </summary>
        public static readonly TransportType HTTPC_DUPLEX = new TransportType(TransportTypeEnum.HTTPC_DUPLEX, 6);
        /// <summary>
        /// Represents an unknown, unspecified or unsupported transport type
        /// </summary>
        public static readonly TransportType OTHER = new TransportType(TransportTypeEnum.OTHER, 7);

        /// <summary>
        /// This initializer must stay below every static instance field, because static fields
        /// initialize in textual order and Values() would otherwise see nulls. A duplicate Code
        /// makes ToDictionary throw and fails type initialization.
        /// </summary>
        private static readonly IDictionary<byte, TransportType> theCodeToEnum =
            Values().ToDictionary(t => t.Code, t => t);

        /// <summary>
        /// Convert a numerical code into the associated TransportType object.
        /// <para/>
        /// Equivalent to security.TransportType.valueOf() but works off the numerical code rather
        /// than the literal field names.
        /// </summary>
        /// <param name="code">The code to convert.</param>
        /// <returns>The corresponding security.TransportType object.</returns>
        public static TransportType FromCode(byte code)
        {
            // An unknown code throws KeyNotFoundException rather than returning OTHER, so callers
            // decoding untrusted bytes must handle that themselves.
            return theCodeToEnum[code];
        }
    }
}
