using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Authentication
{
    /// <summary>
    /// Represents the different kinds of authentication
    /// response from the server.
    /// </summary>
    internal class TypeCode : ByteCodeEnum<TypeCode>
    {
        /// <summary>
        /// The deny response type
        /// </summary>
        public static readonly TypeCode DENY = new TypeCode(TypeCodeEnum.DENY, 0);

        /// <summary>
        /// The abstain response type
        /// </summary>
        public static readonly TypeCode ABSTAIN = new TypeCode(TypeCodeEnum.ABSTAIN, 1);

        /// <summary>
        /// The allow response type, permission granted
        /// </summary>
        public static readonly TypeCode ALLOW = new TypeCode(TypeCodeEnum.ALLOW, 2);

        /// <summary>
        /// The allow response type, permission granted with an authentication result
        /// </summary>
        public static readonly TypeCode ALLOW_WITH_RESULT = new TypeCode(TypeCodeEnum.ALLOW_WITH_RESULT, 3);

        /// <summary>
        /// The enum values must equal the byte codes given to the matching static instances, since
        /// Apply casts the code straight to this enum.
        /// </summary>
        public enum TypeCodeEnum
        {
            DENY = 0,
            ABSTAIN = 1,
            ALLOW = 2,
            ALLOW_WITH_RESULT = 3
        }

        private TypeCode(TypeCodeEnum type, int code)
        {
            this.INTERNAL_ENUM = type;
            // Codes are stored as one byte, so only values 0 to 255 fit; the four defined here are
            // 0 to 3.
            this.Code = (byte)code;
        }
    }
}
