using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// A reference to a service of the server, through which requests are sent to it.
    /// </summary>
    internal interface IServiceReference
    {
        /// <summary>
        /// Sends a request and passes the outcome to a callback.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="callback">The callback for the response or failure.</param>
        /// <returns>A handle that cancels the request.</returns>
        ICancellable SendRequest(object request, IReferenceCallback callback);

        /// <summary>
        /// Sends a request.
        /// </summary>
        /// <typeparam name="TResult">The type of the response.</typeparam>
        /// <param name="request">The request.</param>
        /// <param name="cancellationToken">The token that cancels the request.</param>
        /// <returns>The task completed with the response.</returns>
        Task<TResult> SendRequestAsync<TResult>(object request, CancellationToken cancellationToken);
    }
}
