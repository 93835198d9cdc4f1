namespace EvteNex.ClientInterface.Client.Types {
    /// <summary>
    /// Topic updates can be message, snapshot or delta
    /// </summary>
    public class DeliveryType : DiffusionCore.ByteCodeEnum<DeliveryType> {

        /// <summary>An enumeration describing the way in which a value is delivered to the Diffusion server</summary>
        public enum DeliveryTypeEnum { MESSAGE, SNAPSHOT, DELTA };


        /// <summary>This update is received as an event with no content - only metadata</summary>
        public static readonly DeliveryType MESSAGE = new DeliveryType(DeliveryTypeEnum.MESSAGE, 1);

        /// <summary>Versioned update that includes latest known value for topic</summary>
        public static readonly DeliveryType SNAPSHOT = new DeliveryType(DeliveryTypeEnum.SNAPSHOT, 2);

        /// <summary>This update is received as a patch to be applied to the previous version of the topic</summary>
        public static readonly DeliveryType DELTA = new DeliveryType(DeliveryTypeEnum.DELTA, 3);


        /// <summary>
        /// Create a new DeliveryType with the given information type and byte code.
        /// The byte code is for internal communication only.
        /// </summary>
        private DeliveryType(DeliveryTypeEnum type, int code)
            : base() {
            // The byte code is carried alongside the enum value; it must stay unique among the
            // DeliveryType instances.
            this.INTERNAL_ENUM = type;
            // The cast truncates values above 255, so codes must stay within a byte.
            this.Code = (byte)code;
        }
    }
}
