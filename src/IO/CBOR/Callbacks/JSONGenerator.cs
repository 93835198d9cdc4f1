using System;
using System.IO;
using EvteNex.ClientInterface.IO.JSON;

namespace EvteNex.ClientInterface.IO.CBOR.Callbacks
{
    /// <summary>
    /// A CBOR reader callback that converts the CBOR structure into an equivalent JSON object.
    /// </summary>
    internal sealed class JSONGenerator : ICBORReaderCallback
    {
        /// <summary>
        /// Determines whether the JSON created by the generator came from an incomplete CBOR stream.
        /// </summary>
        /// <returns><code>True</code> if the generated JSON is invalid</returns>
        public bool IsInvalid { get; private set; }

        /// <summary>
        /// The JSON writer is the only output. Each callback forwards a single token to it.
        /// </summary>
        private readonly JSONWriter writer;
        private readonly int maxLength;
        private bool reachedMaxLevel;

        /// <summary>
        /// Creates a JSON generator that reads to the end of the CBOR stream.
        /// </summary>
        /// <param name="outputStream">Where to write the JSON</param>
        public JSONGenerator(Stream outputStream) 
            : this(outputStream, CBORConstants.VALUE_INDEFINITE_LENGTH)
        {
        }

        /// <summary>
        /// Creates a JSON generator that only reads the given number of bytes of the CBOR stream.
        /// </summary>
        /// <param name="outputStream">Where to write the JSON</param>
        /// <param name="length">The length of the CBOR bytes to read</param>
        public JSONGenerator(Stream outputStream, int length)
        {
            writer = new JSONWriter(outputStream);
            // Values below the indefinite sentinel are raised to it, which means the whole stream
            // is read.
            maxLength = Math.Max(length, CBORConstants.VALUE_INDEFINITE_LENGTH);
            reachedMaxLevel = false;
            IsInvalid = false;
        }

        public void OnArrayStart(CBORReader reader)
        {
            writer.WriteArrayStart();
            // The limit is checked after the token has been written. The token that crosses the
            // limit is therefore still part of the output.
            CheckMaxLevel(reader);
        }

        public void OnArrayEnd(CBORReader reader)
        {
            writer.WriteArrayEnd();
            CheckMaxLevel(reader);
        }

        public void OnObjectStart(CBORReader reader)
        {
            writer.WriteObjectStart();
            CheckMaxLevel(reader);
        }

        public void OnObjectEnd(CBORReader reader)
        {
            writer.WriteObjectEnd();
            CheckMaxLevel(reader);
        }

        public void OnFieldname(CBORReader reader, string fieldname)
        {
            writer.SetFieldname(fieldname);
            CheckMaxLevel(reader);
        }

        public void OnValueString(CBORReader reader)
        {
            writer.Write(reader.GetString());
            CheckMaxLevel(reader);
        }

        public void OnValueInteger(CBORReader reader, long value)
        {
            writer.Write(value);
            CheckMaxLevel(reader);
        }

        public void OnValueFloat(CBORReader reader, double value)
        {
            writer.Write(value);
            CheckMaxLevel(reader);
        }

        public void OnValueBoolean(CBORReader reader, bool value)
        {
            writer.Write(value);
            CheckMaxLevel(reader);
        }

        public void OnValueNull(CBORReader reader)
        {
            writer.WriteNull();
            CheckMaxLevel(reader);
        }

        public void OnValueBytes(CBORReader reader)
        {
            var bytes = reader.GetBytes();
            writer.Write(bytes, 0, bytes.Length);
            CheckMaxLevel(reader);
        }

        public void OnComplete()
        {
            writer.Flush();
        }

        /// <summary>
        /// Stopping because of the length limit is expected and leaves IsInvalid false. Any other
        /// read error marks the JSON as invalid.
        /// </summary>
        public void OnError(Exception error)
        {
            writer.Flush();
            IsInvalid = !reachedMaxLevel;
        }

        private void CheckMaxLevel(CBORReader reader)
        {
            if (maxLength == CBORConstants.VALUE_INDEFINITE_LENGTH)
            {
                return;
            }

            // The position is measured from the start of the base stream. For example, a length of
            // 100 stops on the first token that ends at or after byte 100.
            if (reader.BaseStream.Position >= maxLength)
            {
                reachedMaxLevel = true;
                // The exception interrupts the read loop, because a callback has no other way to
                // end it.
                throw new CBORException();
            }
        }
    }
}
