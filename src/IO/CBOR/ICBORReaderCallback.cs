using System;

namespace EvteNex.ClientInterface.IO.CBOR
{
    /// <summary>
    /// Receives the tokens that <see cref="CBORReader.Read(CBORReader, ICBORReaderCallback)"/> reads,
    /// in order. Each method gets the reader positioned on its token.
    /// </summary>
    public interface ICBORReaderCallback
    {
        /// <summary>
        /// Called at the start of an array.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void OnArrayStart(CBORReader reader);

        /// <summary>
        /// Called at the end of an array.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void OnArrayEnd(CBORReader reader);

        /// <summary>
        /// Called at the start of an object (a CBOR map).
        /// </summary>
        /// <param name="reader">The reader.</param>
        void OnObjectStart(CBORReader reader);

        /// <summary>
        /// Called at the end of an object.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void OnObjectEnd(CBORReader reader);

        /// <summary>
        /// Called for the name of an object field.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="fieldname">The field name.</param>
        void OnFieldname(CBORReader reader, string fieldname);

        /// <summary>
        /// Called for a byte sequence, whose bytes the reader gives through
        /// <see cref="CBORReader.GetBytes()"/>.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void OnValueBytes(CBORReader reader);

        /// <summary>
        /// Called for a text string, which the reader gives through
        /// <see cref="CBORReader.GetString()"/>.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void OnValueString(CBORReader reader);

        /// <summary>
        /// Called for an integer.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="value">The value.</param>
        void OnValueInteger(CBORReader reader, long value);

        /// <summary>
        /// Called for a floating point number.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="value">The value.</param>
        void OnValueFloat(CBORReader reader, double value);

        /// <summary>
        /// Called for <c>true</c> or <c>false</c>.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="value">The value.</param>
        void OnValueBoolean(CBORReader reader, bool value);

        /// <summary>
        /// Called for a null.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void OnValueNull(CBORReader reader);

        /// <summary>
        /// Called after the last token of the input.
        /// </summary>
        void OnComplete();

        /// <summary>
        /// Called instead of <see cref="OnComplete"/> when reading fails with an I/O error.
        /// </summary>
        /// <param name="error">The error.</param>
        void OnError(Exception error);
    }
}
