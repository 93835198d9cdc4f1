using EvteNex.DiffusionCore;
using System;

namespace EvteNex.ClientInterface.Client.Details
{
    /// <summary>
    /// Describes the client/destination address for streams requests.
    /// </summary>
    [Obsolete("AddressType is only used by the IClientLocation interface which " +
        "is also deprecated. This class will be removed in a future release.")]
    public class AddressType : ByteCodeEnum<AddressType>
    {
        private enum AddressTypeEnum
        {
            /// <summary>
            /// The later members take the values 1, 2 and 3 implicitly, so these values are one
            /// below their byte codes.
            /// </summary>
            GLOBAL = 0, LOCAL, LOOPBACK, UNKNOWN
        };

        /// <summary>
        /// A globally routeable IP address.
        /// </summary>
        public static readonly AddressType GLOBAL
            = new AddressType(AddressTypeEnum.GLOBAL, 1);

        /// <summary>
        /// An IP address that is only routable to nodes within the same network.
        /// </summary>
        public static readonly AddressType LOCAL
            = new AddressType(AddressTypeEnum.LOCAL, 2);

        /// <summary>
        /// An IP address referring to the 'loopback' connection.
        /// </summary>
        public static readonly AddressType LOOPBACK
            = new AddressType(AddressTypeEnum.LOOPBACK, 3);

        /// <summary>
        /// An unknown IP address type.
        /// </summary>
        public static readonly AddressType UNKNOWN
            = new AddressType(AddressTypeEnum.UNKNOWN, 4);

        /// <summary>
        /// Unlike the internal enum, which starts at 0, the byte codes here start at 1; GLOBAL is
        /// enum 0 but code 1.
        /// </summary>
        private AddressType(AddressTypeEnum type, int code)
        {
            INTERNAL_ENUM = type;
            Code = (byte)code;
        }
    }
}
