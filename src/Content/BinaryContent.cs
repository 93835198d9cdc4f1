namespace EvteNex.ClientInterface.Content
{
    using System;
    using System.IO;
    using System.Linq;

    using EvteNex.ClientInterface.Client.Content;
    using EvteNex.ClientInterface.Data;
    using EvteNex.ClientInterface.Utils;

    /// <summary>
    /// Wraps a binary object based on IBytes in an IContent interface
    /// </summary>
    sealed class BinaryContent : IContent, IBytes
    {
        private readonly IBytes binaryData;

        public int Length
        {
            get
            {
                return this.binaryData.Length;
            }
        }

        /// <summary>
        /// Content encoding method, e.g. <code>ContentEncoding.ENCRYPTED</code>.
        /// </summary>
        [Obsolete("Deprecated since 5.7. In future releases encoding will no longer be an attribute of Content, therefore this facility should no longer be used.", false)]
        public ContentEncoding Encoding
        {
            get
            {
                // Always reports NONE, because the wrapped bytes carry no encoding of their own.
                return ContentEncoding.NONE;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="binary">the underlying Binary object</param>
        public BinaryContent(IBytes binary)
        {
            // Null is rejected at construction so every member can use binaryData without
            // checking.
            if (binary == null)
            {
                throw new ArgumentNullException("binary");
            }

            this.binaryData = binary;
        }

        public Stream AsInputStream()
        {
            return binaryData.AsInputStream();
        }

        /// <summary>
        /// Get the byte representation of the content.
        /// </summary>
        /// <returns>Byte array representing the content.</returns>
        public byte[] ToByteArray()
        {
            return binaryData.ToByteArray();
        }

        /// <summary>
        /// Copies the value this content represents to the output stream
        /// </summary>
        /// <param name="outputStream">the output stream to copy to</param>
        public void CopyTo(Stream outputStream)
        {
            binaryData.CopyTo(outputStream);
        }

        /// <summary>
        /// Returns the underlying content as a byte array
        /// </summary>
        /// <returns>the underlying content as a byte array</returns>
        public byte[] ToBytes()
        {
            byte[] result = new byte[binaryData.Length];

            try
            {
                binaryData.AsInputStream().Read(result, 0, binaryData.Length);
            }
            catch (Exception exception)
            {
                // Any failure while reading is rethrown as InvalidOperationException with the
                // original as the inner exception, so callers only see one exception type.
                throw new InvalidOperationException("Unexpected Binary Exception", exception);
            }

            return result;
        }

        /// <summary>
        /// Returns the underlying content as a String
        /// </summary>
        /// <returns>the underlying content as a String</returns>
        public string AsString()
        {
            // Decoded as UTF-8, so invalid byte sequences become replacement characters rather
            // than throwing.
            return System.Text.Encoding.UTF8.GetString(ToBytes());
        }

        public override int GetHashCode()
        {
            return this.binaryData.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Equality accepts any IContent and compares bytes and encoding, so a BinaryContent
            // can equal a Content holding the same bytes tagged NONE.
            IContent content = obj as IContent;
            if (content == null)
            {
                return false;
            }

            // This side's ToBytes reads the whole payload into a new array on every comparison.
            return this.ToBytes().SequenceEqual(content.ToBytes()) && this.Encoding == content.Encoding;
        }

        public override string ToString()
        {
            return this.ToBytes().ToElementString();
        }
    }
}
