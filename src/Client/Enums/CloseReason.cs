namespace EvteNex.ClientInterface.Client.Enums {
    /// <summary>
    /// The reason for the session being closed.
    /// </summary>
    public class CloseReason : DiffusionCore.ByteCodeEnum<CloseReason> {

        /// <summary>An enumeration representing the reasons a session may close.</summary>
        public enum CloseReasonEnum {

            /// <summary>
            /// Indication that credentials were not validated
            /// by the authentication handler.
            /// </summary>
            CREDENTIALS_INVALID

        }


        /// <summary>
        /// Indication that credentials were not validated
        /// by the authentication handler.
        /// </summary>
        public static readonly CloseReason CREDENTIALS_INVALID = new CloseReason(CloseReasonEnum.CREDENTIALS_INVALID, 1);


        /// <summary>
        /// Code 1 is what is sent on the wire for CREDENTIALS_INVALID; it must not be reused for
        /// another reason.
        /// </summary>
        private CloseReason(CloseReasonEnum reason, int code)
            : base() {
            INTERNAL_ENUM = reason;
            // The byte cast limits codes to the range 0 to 255.
            Code = (byte)code;
        }
    }

}
