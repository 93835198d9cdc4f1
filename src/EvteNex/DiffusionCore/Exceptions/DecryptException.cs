using System;

namespace EvteNex.DiffusionCore.Exceptions
{
    using EvteNex.ClientInterface.Client.Factories;

    /// <summary>
    /// Indicates an error decrypting a message
    /// </summary>
    [Obsolete("This type is no longer used and will be removed in a future release.")]
    public class DecryptException : DiffusionBaseException
    {
        /// <summary>
        /// Holds the payload passed in; GetHexMessage does not read it.
        /// </summary>
        private byte[] thePayload;

        /// <summary>
        /// Creates a new decrypt exception for a given payload
        /// </summary>
        /// <param name="payLoad">The payload that was attempting to be decrypted</param>
        public DecryptException(byte[] payLoad) : base("Unable to decrypt")
        {
            thePayload = payLoad;
        }

        /// <summary>
        /// Gets the hex message.
        /// </summary>
        /// <returns>Always an empty string.</returns>
        public string GetHexMessage()
        {
            // Returns an empty string regardless of the payload given.
            return string.Empty;
        }
    }
}
