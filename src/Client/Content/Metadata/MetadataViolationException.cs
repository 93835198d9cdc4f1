using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{

    /// <summary>
    /// Exception raised some metadata "violation" - some operation cannot be carried out because
    /// of insufficient or poor metadata.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, " +
              "both of which are deprecated in this release. All metadata handling will be " +
              "removed in a future release.", false)]
    public class MetadataViolationException : SystemException
    {
        /// <summary>
        /// Construct with a message.
        /// </summary>
        /// @param message
        ///     Message.
        public MetadataViolationException(string message) : base(message) {}
    }
}
