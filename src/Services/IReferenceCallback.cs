using System;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// Receives the outcome of a request sent through an <see cref="IServiceReference"/>.
    /// </summary>
    internal interface IReferenceCallback
    {
        /// <summary>
        /// Called with the decoded response.
        /// </summary>
        /// <param name="response">The response.</param>
        void OnResponse(object response);

        /// <summary>
        /// Called when the request fails.
        /// </summary>
        /// <param name="reason">The reason for the failure.</param>
        void OnFailure(Exception reason);
    }
}
