namespace EvteNex.DiffusionCore.Exceptions
{
    using System;

    [Obsolete("This type is no longer used and will be removed in a future release.")]
    public class InboundProtocolException : DiffusionException
    {
        /// <summary>
        /// Fixed message for the wrapping constructor, so callers only supply the cause.
        /// </summary>
        private const string INBOUND_PROTOCOL_EXCEPTION = "Inbound protocol exception";

        /// <summary>
        /// Simple message.
        /// </summary>
        /// <param name="message">Message associated with this exception</param>
        public InboundProtocolException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Supports generic passing of exceptions from within this library up to anything using
        /// </summary>
        /// <param name="ex">InboundProtocolException</param>
        public InboundProtocolException(Exception ex)
            : base(INBOUND_PROTOCOL_EXCEPTION, ex)
        {
        }
    }
}
