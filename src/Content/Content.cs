/*
 * Holds content as a byte array with an encoding tag, built from bytes or a UTF-8 string, and
 * exposes it as bytes, text, a stream or a copy. A null array or string becomes an empty array, so
 * every member can use the array without a null check. Hashing goes by the bytes alone, and
 * equality goes by the bytes plus the encoding tag.
 */
namespace EvteNex.ClientInterface.Content
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using EvteNex.ClientInterface.Client.Content;
    using EvteNex.ClientInterface.Data;
    using EvteNex.ClientInterface.Utils;

    class Content : IContent, IBytes
    {
        private readonly byte[] theBytes;

        public Content()
            : this((byte[])null)
        {
        }

        public Content(byte[] bytes, ContentEncoding encoding)
        {
            this.theBytes = bytes ?? new byte[] { };
            this.Encoding = encoding;
        }

        public Content(byte[] bytes)
            : this(bytes, ContentEncoding.NONE)
        {
        }

        public Content(string s)
        {
            this.theBytes = s == null ? new byte[] { } : System.Text.Encoding.UTF8.GetBytes(s);
            this.Encoding = ContentEncoding.NONE;
        }

        public byte[] ToBytes()
        {
            // Hands out the held array itself; ToByteArray gives a copy for callers that may
            // change it.
            return this.theBytes;
        }

        public int Length
        {
            get { return this.theBytes.Length; }
        }

        public string AsString()
        {
            // Bytes that are not valid UTF-8 decode to replacement characters rather than failing.
            return System.Text.Encoding.UTF8.GetString(this.theBytes);
        }

        public Stream AsInputStream()
        {
            // Each call gives a new stream positioned at the start of the array.
            return new MemoryStream(this.theBytes);
        }

        public byte[] ToByteArray()
        {
            byte[] result = new byte[this.theBytes.Length];
            Array.Copy(this.theBytes, result, this.theBytes.Length);
            return result;
        }

        public void CopyTo(Stream outputStream)
        {
            // Writes the whole array in one call; the stream is not closed and its position moves
            // past the written bytes.
            outputStream.Write(this.theBytes, 0, this.theBytes.Length);
        }

        /// <summary>
        /// Content encoding method, e.g. <code>ContentEncoding.ENCRYPTED</code>.
        /// </summary>
        [Obsolete("Deprecated since 5.7. In future releases encoding will no longer be an attribute of Content, therefore this facility should no longer be used.", false)]
        public ContentEncoding Encoding { get; private set; }

        public override int GetHashCode()
        {
            // Hashes the elements, not the array reference, so two Content objects with equal
            // bytes hash alike, which keeps hashing consistent with Equals.
            return ((IStructuralEquatable)this.theBytes).GetHashCode(EqualityComparer<object>.Default);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            IContent content = obj as IContent;
            if (content == null)
            {
                return false;
            }

            // Any IContent with the same bytes and encoding is equal, whatever its concrete type.
            // IContent itself carries no encoding, so content of another type counts as NONE.
            return this.ToBytes().SequenceEqual(content.ToBytes()) &&
                this.Encoding == ((content as Content)?.Encoding ?? ContentEncoding.NONE);
        }

        public override string ToString()
        {
            return this.theBytes.ToElementString();
        }
    }
}
