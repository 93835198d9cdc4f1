using System;
using EvteNex.DiffusionCore.Connection;

namespace EvteNex.ClientInterface.Messaging
{
    /// <summary>
    ///     Unlike the encoder types in EvteNexMessaging.Encoding, this enum is used to
    ///     handle message encoding internally, since required encodings (i.e. encryption)
    ///     may change based on the authentication state of the connection. This entity should
    ///     not be used outside of Messaging serialisation.
    /// </summary>
    internal sealed class InternalMessageEncoding
    {
        /// <summary>
        /// NONE never asks for encoding, whatever the connection capabilities are.
        /// </summary>
        public static readonly InternalMessageEncoding NO_ENCODING = new InternalMessageEncoding(
            0x00, "NONE", capabilities => false);

        /// <summary>
        /// Each encoding is applied only when the connection reports the matching capability, so
        /// requirements can change as the connection state changes.
        /// </summary>
        public static readonly InternalMessageEncoding XXTEA = new InternalMessageEncoding(
            0x11, "XXTEA", capabilities => capabilities.CanEncrypt);

        public static readonly InternalMessageEncoding ZLIB = new InternalMessageEncoding(
            0x12, "ZLIB", capabilities => capabilities.CanCompress);

        public static readonly InternalMessageEncoding BASE64 = new InternalMessageEncoding(
            0x13, "BASE64", capabilities => capabilities.CanBase64);


        private readonly byte value;
        private readonly string name;
        private readonly Func<ConnectionCapabilities, bool> shouldEncodeFunc;

        /// <summary>
        ///     Construct an encoding from the received byte value.
        /// </summary>
        /// <param name="encodingByte">The byte value which represents the encoding type.</param>
        /// <returns>
        ///     The InternalMessageEncoding equivalent, or null if the byte value does not match a valid encoding.
        /// </returns>
        public static InternalMessageEncoding FromByte(byte encodingByte)
        {
            // Identity matters: callers get the static instances back, so reference comparison
            // against them still works.
            if (encodingByte == NO_ENCODING.value)
            {
                return NO_ENCODING;
            }
            if (encodingByte == XXTEA.value)
            {
                return XXTEA;
            }
            if (encodingByte == ZLIB.value)
            {
                return ZLIB;
            }
            if (encodingByte == BASE64.value)
            {
                return BASE64;
            }

            // Unknown bytes give null rather than throwing, so callers must check for it.
            return null;
        }

        /// <summary>
        ///     Create a MessageEncoding instance.
        /// </summary>
        ///
        /// <param name="value">The byte value which represents this encoding.</param>
        /// <param name="name">The human-readable name of this encoding.</param>
        /// <param name="shouldEncodeFunc">
        ///     The function to determine if encoding of this message should be applied
        ///     for this message, given the service message context.
        /// </param>
        public InternalMessageEncoding(byte value, string name, Func<ConnectionCapabilities, bool> shouldEncodeFunc)
        {
            this.value = value;
            this.name = name;
            this.shouldEncodeFunc = shouldEncodeFunc;
        }

        /// <summary>
        ///     The byte value which represents the message encoding.
        /// </summary>
        public byte AsByte()
        {
            return value;
        }

        /// <summary>
        ///     The human-readable name of this encoding.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Determine if encoding of this message should be applied
        /// for this message, given the service message context.
        ///
        /// This method only determines if the connection parameters
        /// for this connection should force a re-encoding.
        /// </summary>
        public bool ShouldEncode(ConnectionCapabilities capabilities)
        {
            // The delegate is given at construction; a null delegate fails here, not when the
            // encoding is built.
            return shouldEncodeFunc.Invoke(capabilities);
        }
    }
}
