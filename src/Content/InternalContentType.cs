/*
 * Base content type that is also a byte-code enum: each instance carries an internal kind and a
 * one-byte code, and every content view (text, stream, copy, stream write) is derived from
 * ToBytes, which subclasses override. The base ToBytes returns an empty array, so an instance with
 * no override behaves as empty content.
 */
namespace EvteNex.ClientInterface.Content
{
    using System;
    using System.IO;

    using EvteNex.ClientInterface.Client.Content;
    using EvteNex.ClientInterface.Data;
    using EvteNex.DiffusionCore;

    class InternalContentType : ByteCodeEnum<InternalContentType>, IContent, IBytes
    {
        public InternalContentType(InternalContentTypeEnum type, int code)
        {
            this.INTERNAL_ENUM = type;
            // The cast keeps only the low eight bits in the default unchecked context, so for
            // example 256 becomes 0.
            this.Code = (byte)code;
        }

        public virtual byte[] ToBytes()
        {
            return new byte[0];
        }

        public virtual int Length
        {
            get;
            private set;
        }

        public string AsString()
        {
            return System.Text.Encoding.UTF8.GetString(this.ToBytes());
        }

        public virtual Stream AsInputStream()
        {
            return new MemoryStream(this.ToBytes());
        }

        public byte[] ToByteArray()
        {
            // Copies the bytes, so callers can change the result without touching what ToBytes
            // returns.
            byte[] bytes = this.ToBytes();
            byte[] result = new byte[bytes.Length];
            Array.Copy(bytes, result, bytes.Length);
            return result;
        }

        public void CopyTo(Stream outputStream)
        {
            byte[] bytes = this.ToBytes();
            outputStream.Write(bytes, 0, bytes.Length);
        }

        [Obsolete("Deprecated since 5.7. In future releases encoding will no longer be an attribute of Content, therefore this facility should no longer be used.", false)]
        public ContentEncoding Encoding { get; private set; }

        public enum InternalContentTypeEnum
        {
            BYTE,
            STRING
        }
    }
}
