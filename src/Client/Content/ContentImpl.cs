/*
 * Exposes a whole byte array as content, which can be returned as the raw buffer or decoded as
 * UTF-8 text.
 */
using System.Text;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Content {
    [System.Obsolete("This interface is preserved only for backwards compatibility and is being phased out in favor of specific data types.", false)]
    internal sealed class ContentImpl : Bytes, IContent {

        /// <summary>
        /// A null array is passed to the base with length zero instead of being dereferenced here.
        /// </summary>
        public ContentImpl(byte[] bytes)
            : base(bytes, 0, bytes != null ? bytes.Length : 0) {
        }

        public byte[] ToBytes() {
            return Buffer;
        }

        public string AsString() {
            return Encoding.UTF8.GetString(Buffer);
        }
    }
}
