/*
 * Wraps one byte of connection capability flags, with one bit each for encryption, compression,
 * Base64 and the unified API, and exposes each bit as a boolean. Instances are immutable: Remove
 * derives a new instance, and equality and hashing depend only on the byte.
 */
using System;
using System.Text;
using EvteNex.ClientInterface;

namespace EvteNex.DiffusionCore.Connection
{
    internal class ConnectionCapabilities
    {
        /// <summary>
        /// 15 is 0x0F, which sets all four flag bits.
        /// </summary>
        public static ConnectionCapabilities UNIFIED_ALL_CAPABILITIES = new ConnectionCapabilities(15);

        const byte CapabilityEncrypt = 0x01;
        const byte CapabilityCompress = 0x02;
        const byte CapabilityBase64 = 0x04;
        const byte CapabilityUnified = 0x08;

        readonly byte theCapabilitiesByte;

        public bool CanEncrypt => (theCapabilitiesByte & CapabilityEncrypt) != 0;

        public bool CanCompress => (theCapabilitiesByte & CapabilityCompress) != 0;

        public bool CanBase64 => (theCapabilitiesByte & CapabilityBase64) != 0;

        public bool IsUnifiedApi => (theCapabilitiesByte & CapabilityUnified) != 0;

        /// <summary>
        /// The cast keeps only the low eight bits of the argument.
        /// </summary>
        private ConnectionCapabilities(int capabilitiesByte)
        {
            theCapabilitiesByte = (byte) capabilitiesByte;
        }

        public byte AsByte()
        {
            return theCapabilitiesByte;
        }

        /// <summary>
        /// Clears every bit that is set in other. For example, 15 &amp; ~0x01 gives 14, which is
        /// every capability except encryption; bits absent from this instance stay absent.
        /// </summary>
        public ConnectionCapabilities Remove(ConnectionCapabilities other)
        {
            return new ConnectionCapabilities(theCapabilitiesByte & ~other.theCapabilitiesByte);
        }

        bool Equals(ConnectionCapabilities other)
        {
            return theCapabilitiesByte == other.theCapabilitiesByte;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is ConnectionCapabilities && Equals((ConnectionCapabilities) obj);
        }

        /// <summary>
        /// Hashes the same byte that Equals compares, so equal instances get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Calculate(HashCode.INITIAL_HASH, theCapabilitiesByte);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(64);
            builder.AppendFormat("Encrypt={0},Compress={1},Base64={2},UnifiedAPI={3}", CanEncrypt, CanCompress, CanBase64, IsUnifiedApi);
            return builder.ToString();
        }
    }
}
