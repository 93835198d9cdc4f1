/*
 * Implements client-side request-response messaging. A request to a path goes through the send
 * service, and a request to one session goes through the receiver-server service. In both cases
 * the request is turned into bytes with the data type chosen for TRequest, and the response is
 * decoded with the data type it carries. A request to sessions matching a filter is handed to the
 * FilterResponseListener, and handler registration goes to RequestReceiverRegistration. Request
 * streams live in a RequestStreamRegistry, wrapped in InternalRequestStream so that untyped
 * incoming requests are cast back to the stream's types. Closing the session discards every
 * registered stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Features.Impl;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Internal.Streams;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Commands.Send;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Exceptions;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
  /// <summary>
  /// Represents the client side Messaging feature.
  /// @since 2.0
  /// </summary>
  internal sealed class Messaging : Feature, IMessaging
  {
    /// <summary>
    /// The <see cref="EvteNex.ClientInterface.Data.IDataTypes"/>.
    /// </summary>
    private readonly EvteNex.ClientInterface.Data.IDataTypes dataTypes;

    /// <summary>
    /// Service used to send a request to a path on the server.
    /// </summary>
    private readonly IServiceReference sendService;

    /// <summary>
    /// Holds the registered request streams.
    /// </summary>
    private readonly RequestStreamRegistry requestStreamRegistry;

    /// <summary>
    /// Sends requests to the sessions matching a filter and relays their responses.
    /// </summary>
    private readonly FilterResponseListener filterResponseListener;

    /// <summary>
    /// Registers remote request to the server.
    /// </summary>
    private readonly RequestReceiverRegistration requestReceiverRegistration;

    /// <summary>
    /// The <see cref="IServiceReference">IService</see>
    /// used to send a request-response message on the request path.
    /// </summary>
    private readonly IServiceReference requestSender;

    /// <summary>
    /// Creates the Messaging feature.
    /// </summary>
    /// <param name="session">The <see cref="ISession">ISession</see>.</param>
    /// <param name="internalSession">The
    /// <see
    ///   cref="EvteNex.ClientInterface.V4StackClient.Session.IInternalSession">IInternalSession</see>
    /// .</param>
    /// <param name="dataTypes">The data types used to convert requests and responses.</param>
    /// <param name="requestStreamRegistry">
    /// Service used to update active request streams.</param>
    /// <param name="requestReceiverRegistration">
    /// Service used to register request receivers.</param>
    /// <param name="filterResponseListener">
    ///  Provide support for sending requests to the server to be broadcasted on a filter.
    /// </param>
    public Messaging(
      ISession session,
      IInternalSession internalSession,
      IDataTypes dataTypes,
      RequestStreamRegistry requestStreamRegistry,
      RequestReceiverRegistration requestReceiverRegistration,
      FilterResponseListener filterResponseListener)
        : base(session, internalSession)
    {
      // These collaborators are stored without null checks.
      this.requestStreamRegistry = requestStreamRegistry;
      this.dataTypes = dataTypes;
      this.requestReceiverRegistration = requestReceiverRegistration;
      this.filterResponseListener = filterResponseListener;

      // Both service references are obtained once here and reused for every request this feature
      // sends.
      sendService = internalSession.ServiceLocator.ObtainService(
        StandardServices.MESSAGING_SEND);

      requestSender = internalSession.ServiceLocator.ObtainService(
        StandardServices.MESSAGING_RECEIVER_SERVER);

      // When the session closes, this listener empties the stream registry, so streams set through
      // this feature do not stay registered.
      internalSession.AddListener(
        new ClosedSessionListener(() => requestStreamRegistry.DiscardAll()));
    }

    /// <inheritdoc/>
    public async Task<TResponse> SendRequestAsync<TRequest, TResponse>(
        ISessionId sessionId,
        string path,
        TRequest request,
        CancellationToken cancellationToken)
    {
      if (sessionId == null)
      {
        throw new ArgumentNullException("sessionId");
      }

      // The "as" cast yields null for any other ISessionId implementation, which is rejected as an
      // invalid argument rather than as a null one.
      IInternalSessionId targetSessionId = sessionId as IInternalSessionId;

      if (targetSessionId == null)
      {
        throw new ArgumentException("Invalid session identifier.", "sessionId");
      }

      if (path == null)
      {
        throw new ArgumentNullException("path");
      }

      if (request == null)
      {
        throw new ArgumentNullException("request");
      }

      // The data type is chosen from the compile-time TRequest, not from the runtime type of the
      // request object.
      var requestDataType = dataTypes.Get<TRequest>();

      // The bytes from ToBytes are cast to IInternalBytes, so a data type returning some other
      // bytes type throws InvalidCastException here.
      var command = new MessagingClientSendRequest(
        targetSessionId, path, requestDataType, (IInternalBytes)requestDataType.ToBytes(request));

      // ConfigureAwait(false) keeps the continuation off the caller's synchronization context.
      var response = await requestSender.SendRequestAsync<MessagingResponse>(command, cancellationToken)
              .ConfigureAwait(continueOnCapturedContext: false);

      // The response is decoded with the data type carried in the response, and the result is cast
      // to TResponse; if the decoded object is not a TResponse, the cast throws.
      return (TResponse)response.DataType.ReadAs(typeof(TResponse), response.Response);
    }

    /// <inheritdoc/>
    public Task<TResponse> SendRequestAsync<TRequest, TResponse>(
        ISessionId sessionId,
        string path,
        TRequest request)
    {
      return SendRequestAsync<TRequest, TResponse>(sessionId, path, request, CancellationToken.None);
    }

    /// <inheritdoc/>
    public Task<IRegistration> AddRequestHandlerAsync<TRequest, TResponse>(
        string path,
        IRequestHandler<TRequest,TResponse> handler,
        CancellationToken cancellationToken,
        params string[] sessionProperties)
    {
      if (path == null)
      {
        throw new ArgumentNullException("path");
      }

      if (handler == null)
      {
        throw new ArgumentNullException("handler");
      }

      // The params array is copied to a list, so passing no session properties gives an empty
      // list. Passing null explicitly makes ToList throw ArgumentNullException.
      return requestReceiverRegistration.RegisterRequestReceiver(
          path, handler, sessionProperties.ToList(), cancellationToken).Task;
    }

    /// <inheritdoc/>
    public Task<IRegistration> AddRequestHandlerAsync<TRequest, TResponse>(
      string path,
      IRequestHandler<TRequest,TResponse> handler,
      params string[] sessionProperties)
    {
      // Passes CancellationToken.None so the registration cannot be cancelled.
      return AddRequestHandlerAsync(path, handler, CancellationToken.None, sessionProperties);
    }

    /// <inheritdoc/>
    public async Task<int> SendRequestToFilterAsync<TRequest, TResponse>(
      string filter,
      string path,
      TRequest request,
      IFilteredRequestCallback<TResponse> callback,
      CancellationToken cancellationToken)
    {
      if (filter == null)
      {
        throw new ArgumentNullException("filter");
      }

      if (path == null)
      {
        throw new ArgumentNullException("path");
      }

      if (request == null)
      {
        throw new ArgumentNullException("request");
      }

      if (callback == null)
      {
        throw new ArgumentNullException("callback");
      }

      // The listener sends the request and relays each session's response to the callback, so the
      // callback can still fire after this method returns.
      var result = await filterResponseListener.SendFilterRequestAsync(
        filter, path, request, callback, cancellationToken)
        .ConfigureAwait(continueOnCapturedContext: false);

      // A result with errors means the filter was rejected, and those errors are carried in the
      // exception. Otherwise the number of sessions the request was sent to is returned.
      if (result.HasErrors)
      {
        throw new InvalidFilterException("Invalid filter", result.Errors);
      }

      return result.NumberSent;
    }

    /// <inheritdoc/>
    public Task<int> SendRequestToFilterAsync<TRequest, TResponse>(
      string filter,
      string path,
      TRequest request,
      IFilteredRequestCallback<TResponse> callback)
    {
      return SendRequestToFilterAsync(filter, path, request, callback, CancellationToken.None);
    }

    /// <inheritdoc/>
    public async Task<TResponse> SendRequestAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellationToken)
    {
      if (path == null)
      {
        throw new ArgumentNullException("path");
      }

      if (request == null)
      {
        throw new ArgumentNullException("request");
      }

      var requestDataType = dataTypes.Get<TRequest>();

      var command = new MessagingSendRequest(
        path, requestDataType, (IInternalBytes)requestDataType.ToBytes(request));

      var response = await sendService.SendRequestAsync<MessagingResponse>(command, cancellationToken)
        .ConfigureAwait(continueOnCapturedContext: false);

      return (TResponse)response.DataType.ReadAs(typeof(TResponse), response.Response);
    }

    /// <inheritdoc/>
    public Task<TResponse> SendRequestAsync<TRequest, TResponse>(string path, TRequest request)
    {
      return SendRequestAsync<TRequest, TResponse>(path, request, CancellationToken.None);
    }

    /// <inheritdoc/>
    public Callbacks.IStream SetRequestStream<TRequest,TResponse>(string path, IRequestStream<TRequest,TResponse> requestStream)
    {
      if (path == null)
      {
        throw new ArgumentNullException("path");
      }

      if (requestStream == null)
      {
        throw new ArgumentNullException("requestStream");
      }

      // Wrapping lets the registry hold streams of any request and response types, and whatever
      // the registry returns from Add is passed straight back to the caller.
      return requestStreamRegistry.Add(path, new InternalRequestStream<TRequest, TResponse>(requestStream));
    }

    /// <inheritdoc/>
    public Callbacks.IStream RemoveRequestStream(string path)
    {
      if (path == null)
      {
        throw new ArgumentNullException("path");
      }

      // Removing a path that has no stream gives null here, and the null-conditional operator then
      // returns null instead of throwing.
      var removedStream = requestStreamRegistry.Remove(path);
      return removedStream?.Stream;
    }
  }

  /// <summary>
  /// Wraps an IRequestStream{TRequest,TResponse} to provide dynamic data types.
  /// </summary>
  /// <typeparam name="TRequest">The expected type of the request.</typeparam>
  /// <typeparam name="TResponse">The expected type of the response.</typeparam>
  internal sealed class InternalRequestStream<TRequest,TResponse> : IInternalRequestStream
  {
    private readonly IRequestStream<TRequest,TResponse> requestStream;

    /// <inheritdoc />
    public Callbacks.IStream Stream
    {
      get { return requestStream; }
    }

    /// <inheritdoc />
    public Type RequestType { get; }

    /// <inheritdoc />
    public IDataType ResponseDataType { get; }

    /// <summary>
    /// Both types are fixed at construction. The response data type comes from the static
    /// Diffusion.DataTypes, not from the feature's own dataTypes field.
    /// </summary>
    public InternalRequestStream(IRequestStream<TRequest,TResponse> requestStream)
    {
      RequestType = typeof(TRequest);
      ResponseDataType = Diffusion.DataTypes.Get(typeof(TResponse));
      this.requestStream = requestStream;
    }

    /// <inheritdoc />
    public void OnRequest(string path, object request, IInternalResponder responder)
    {
      // The untyped request is cast to TRequest, so a request of another type throws
      // InvalidCastException. The untyped responder is adapted to a TResponse responder before the
      // wrapped stream is called.
      requestStream.OnRequest(path, (TRequest) request, responder.ToResponder<TResponse>());
    }

    /// <inheritdoc />
    public void OnClose()
    {
      requestStream.OnClose();
    }

    /// <inheritdoc />
    public void OnError(ErrorReason errorReason)
    {
      requestStream.OnError(errorReason);
    }
  }
}
