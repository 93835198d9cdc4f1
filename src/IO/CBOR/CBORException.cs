using System;
using System.IO;

namespace EvteNex.ClientInterface.IO.CBOR
{
    /// <summary>
    /// Exception occured when invalid CBOR data is read.
    /// </summary>
    public sealed class CBORException : IOException
    {
        /// <summary>
        /// Constructs a CBORException.
        /// </summary>
        public CBORException()
        {
        }

        /// <summary>
        /// Constructs a CBORException with the supplied message.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public CBORException(string message)
            : base(message)
        {
        }

        public CBORException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
