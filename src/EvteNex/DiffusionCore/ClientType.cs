#region

using System;
using NLog;

#endregion

namespace EvteNex.DiffusionCore
{
    /// <summary>
    /// [OBSOLETE] Details which client type this Client SDK is
    /// </summary>
    /// <remarks>
    /// <para>
    /// Deprecated: This class was only used by the deprecated IClientSummary interface. This class will be 
    /// removed in a future release.
    /// </para>
    /// <para>
    /// This class was added to allow management tools to show a breakdown of client types.
    /// It is necessary for a client library to identify itself to the server for tracking purposes.
    /// </para>
    /// </remarks>
    [Obsolete("ClientType is only used by the IClientSummary interface which is also deprecated. This class will be removed in a future release.")]
    public class ClientType :
        ByteCodeEnum<ClientType>
    {
        /// <summary>
        /// The names here mirror the public static instances one for one, so adding a client type
        /// means adding it in both places.
        /// </summary>
        enum ClientTypeEnum
        {
            // Leave numbering as it is because it deliberately follows server codes.
            JAVASCRIPT_BROWSER,
            /// <summary>
            /// The ordinal position of each member is its wire code, so new members go at the end
            /// and none may be reordered or removed.
            /// </summary>
            JAVASCRIPT_FLASH,
            JAVASCRIPT_SILVERLIGHT,
            ANDROID,
            IOS,
            J2ME,
            FLASH,
            SILVERLIGHT,
            JAVA,
            DOTNET,
            C,
            INTERNAL,
            OTHER
        };

        /// <summary>
        /// The code is cast to a byte, so only values 0 to 255 keep their meaning; the public
        /// instances below use 0 to 12 in declaration order.
        /// </summary>
        ClientType(ClientTypeEnum type, int code)
        {
            // INTERNAL_ENUM and Code are inherited from ByteCodeEnum; both must be set here
            // because every instance is built only through this private constructor.
            this.INTERNAL_ENUM = type;
            this.Code = (byte)code;
        }

        /// <summary>
        /// Represents the remote client being a JavaScript client running from within a web browser
        /// </summary>
        public static readonly ClientType JAVASCRIPT_BROWSER = new ClientType(ClientTypeEnum.JAVASCRIPT_BROWSER, 0);
        /// <summary>
        /// Represents the remote client being a JavaScript client running on a SWF file embedded
        /// into a remote web browser
        /// </summary>
        public static readonly ClientType JAVASCRIPT_FLASH = new ClientType(ClientTypeEnum.JAVASCRIPT_FLASH, 1);
        /// <summary>
        /// Represents the remote client being a JavaScript client running on a XAP file embedded
        /// into a remote web browser
        /// </summary>
        public static readonly ClientType JAVASCRIPT_SILVERLIGHT = new ClientType(ClientTypeEnum.JAVASCRIPT_SILVERLIGHT, 2);
        /// <summary>
        /// Represents the remote client being an Android OS client.
        /// </summary>
        public static readonly ClientType ANDROID = new ClientType(ClientTypeEnum.ANDROID, 3);
        /// <summary>
        /// Represents the remote client being an iOS client.
        /// </summary>
        public static readonly ClientType IOS = new ClientType(ClientTypeEnum.IOS, 4);
        /// <summary>
        /// Represents the remote client being a Java client running within a J2ME container.
        /// This does not include the DiffusionMe library.
        /// </summary>
        public static readonly ClientType J2ME = new ClientType(ClientTypeEnum.J2ME, 5);
        /// <summary>
        /// Represents the remote client being an ActionScript client running within a SWF file
        /// embedded in a remote web browser
        /// </summary>
        public static readonly ClientType FLASH = new ClientType(ClientTypeEnum.FLASH, 6);
        /// <summary>
        /// Represents the remote client being a Silverlight client running within a XAP file
        /// embedded in a remote web browser
        /// </summary>
        public static readonly ClientType SILVERLIGHT = new ClientType(ClientTypeEnum.SILVERLIGHT, 7);
        /// <summary>
        /// Represents the remote client being a Java desktop client using the Java API
        /// </summary>
        public static readonly ClientType JAVA = new ClientType(ClientTypeEnum.JAVA, 8);
        /// <summary>
        /// Represents the remote client being a DotNet desktop client using the .Net API
        /// </summary>
        public static readonly ClientType DOTNET = new ClientType(ClientTypeEnum.DOTNET, 9);
        /// <summary>
        /// Represents the remote client being a C/C++ client using the Diffusion C/C++ SDK
        /// </summary>
        public static readonly ClientType C = new ClientType(ClientTypeEnum.C, 10);
        /// <summary>
        /// Represents the internal ("server") client type.  This is used by the Diffusion server
        /// itself for resource coordination, registration etc.
        /// </summary>
        public static readonly ClientType INTERNAL = new ClientType(ClientTypeEnum.INTERNAL, 11);
        /// <summary>
        /// Represents an unknown, unspecified or unsupported client type
        /// </summary>
        public static readonly ClientType OTHER = new ClientType(ClientTypeEnum.OTHER, 12);
    }
}
