using System;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    /// <summary>
    /// A request stream of any request and response types, as the request stream registry holds
    /// it. The request arrives already converted to <see cref="RequestType"/>.
    /// </summary>
    internal interface IInternalRequestStream : Callbacks.IStream
    {
        /// <summary>
        /// Gets the stream given by the application.
        /// </summary>
        Callbacks.IStream Stream { get; }

        /// <summary>
        /// Gets the type that requests are converted to before they are given to the stream.
        /// </summary>
        Type RequestType { get; }

        /// <summary>
        /// Gets the data type used to encode the responses.
        /// </summary>
        IDataType ResponseDataType { get; }

        /// <summary>
        /// Receives a request.
        /// </summary>
        /// <param name="path">The path the request was sent to.</param>
        /// <param name="request">The request, of type <see cref="RequestType"/>.</param>
        /// <param name="responder">The responder to use to send a response.</param>
        void OnRequest(string path, object request, IInternalResponder responder);
    }
}
