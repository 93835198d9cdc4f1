using System;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// The details of a successful ping response.
    /// </summary>
    public interface IPingDetails
    {
        /// <summary>
        /// Gets the time the ping was sent.
        /// </summary>
        DateTime Timestamp { get; }

        /// <summary>
        /// Gets the round-trip time of the ping, from sending the request to receiving the response.
        /// </summary>
        TimeSpan RoundTripTimeSpan { get; }
    }
}
