/*
 * Internal content that wraps a caller-supplied byte array as it is, compares and hashes by the
 * array's elements, and prints the bytes as comma-separated decimals.
 */
namespace EvteNex.ClientInterface.Content
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    class ByteContent : AbstractContent
    {
        private readonly byte[] theBytes;

        public ByteContent(byte[] bytes)
            : base(InternalContentTypeEnum.BYTE, 0)
        {
            this.theBytes = bytes;
        }

        public override byte[] ToBytes()
        {
            // Returns the held array itself, not a copy, so changes to it alter this content.
            return this.theBytes;
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(HashCode.INITIAL_HASH, this.theBytes);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            ByteContent byteContent = obj as ByteContent;
            // Only another ByteContent can be equal, and then only with the same bytes in the same
            // order.
            return byteContent != null && this.theBytes.SequenceEqual(byteContent.theBytes);
        }

        [Localizable(false)]
        public override string ToString()
        {
            // For example the bytes {1, 255} print as 1,255.
            return string.Join(",", this.theBytes.Select(x => x.ToString(CultureInfo.InvariantCulture)).ToArray());
        }
    }
}
