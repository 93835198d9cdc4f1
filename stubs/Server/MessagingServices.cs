// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its request-response messaging: it keeps the request handlers that
// sessions register on paths, and routes each request to its receiver (the handler of a path, the
// request stream of one session, or the request streams of every session a filter selects), then
// relays the receiver's response, or its error, back to the sender.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Commands.Send;
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services.Definition;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        /// <summary>
        /// A request handler that a session registered on a path: the conversation its requests are
        /// forwarded on and the keys of the sender's properties it is sent.
        /// </summary>
        private sealed class RequestHandlerEntry
        {
            public ServerSession Session;
            public ConversationId Cid;
            public string Path;
            public List<string> PropertyKeys;
        }

        /// <summary>The registered request handlers, oldest first. Guarded by itself.</summary>
        private readonly List<RequestHandlerEntry> requestHandlers = new List<RequestHandlerEntry>();

        partial void RegisterMessagingServices()
        {
            Handle(StandardServices.MESSAGING_RECEIVER_CONTROL_REGISTRATION, (session, request) =>
            {
                var registration = (MessageReceiverControlRegistrationRequest)request;
                var entry = new RequestHandlerEntry
                {
                    Session = session,
                    Cid = registration.ConversationId,
                    Path = registration.Parameters.TopicPath,
                    PropertyKeys = registration.Parameters.PropertyKeys,
                };
                lock (requestHandlers)
                {
                    requestHandlers.Add(entry);
                }
                session.Closing += closed =>
                {
                    lock (requestHandlers)
                    {
                        requestHandlers.Remove(entry);
                    }
                };
                return null;
            });
            Handle(StandardServices.MESSAGING_RECEIVER_CONTROL_DEREGISTRATION, (session, request) =>
            {
                var parameters = (MessageReceiverControlRegistrationParameters)request;
                lock (requestHandlers)
                {
                    var index = requestHandlers.FindIndex(entry =>
                        entry.Session == session && entry.Path == parameters.TopicPath);
                    if (index >= 0)
                    {
                        requestHandlers.RemoveAt(index);
                    }
                }
                return null;
            });
            Handle(StandardServices.MESSAGING_SEND, SendRequestToPath);
            Handle(StandardServices.MESSAGING_RECEIVER_SERVER, SendRequestToSession);
            Handle(StandardServices.MESSAGING_FILTER_SENDER, SendRequestToFilter);
        }

        /// <summary>
        /// A request to a path goes to the oldest handler registered on exactly that path.
        /// </summary>
        private void SendRequestToPath(ServerSession sender, object request, Responder responder)
        {
            var send = (MessagingSendRequest)request;
            RequestHandlerEntry handler;
            lock (requestHandlers)
            {
                handler = requestHandlers.FirstOrDefault(entry => entry.Path == send.Path && !entry.Session.Closed);
            }
            if (handler == null)
            {
                throw new ServiceFailure(ErrorReason.UNHANDLED_MESSAGE, $"No request handler is registered for path '{send.Path}'.");
            }
            var forward = new MessagingClientForwardSendRequest(
                sender.Id, send.Path, send.DataType, send.Request, SelectProperties(sender.Properties, handler.PropertyKeys), handler.Cid);
            RelayResponse(SendRequest(handler.Session, StandardServices.MESSAGING_RECEIVER_CLIENT, forward), responder);
        }

        /// <summary>
        /// A request to a session goes to that session, which hands it to its request stream of the path.
        /// </summary>
        private void SendRequestToSession(ServerSession sender, object request, Responder responder)
        {
            var send = (MessagingClientSendRequest)request;
            RelayResponse(SendRequest(SessionById(send.SessionId), StandardServices.MESSAGING_SEND, send.AsMessagingSendRequest()), responder);
        }

        /// <summary>
        /// A request to a filter goes to every session the filter selects (the sender too, if it is
        /// selected). The sender is answered with the count first; each session's response or error
        /// follows on the sender's conversation as a FILTER_RESPONSE.
        /// </summary>
        private void SendRequestToFilter(ServerSession sender, object request, Responder responder)
        {
            var send = (MessagingClientFilterSendRequest)request;
            var targets = SelectSessions(send.Filter, out var errors);
            if (errors.Count > 0)
            {
                responder.Respond(new MessagingClientFilterSendResult(errors));
                return;
            }
            responder.Respond(new MessagingClientFilterSendResult(targets.Count));
            foreach (var target in targets)
            {
                var forward = new MessagingSendRequest(send.Path, send.DataType, send.Request);
                SendRequest(target, StandardServices.MESSAGING_SEND, forward).ContinueWith(response =>
                {
                    var filterResponse = response.Status == TaskStatus.RanToCompletion
                        ? new FilterResponse(send.ConversationId, target.Id, (MessagingResponse)response.Result)
                        : new FilterResponse(send.ConversationId, target.Id, FailureOf(response).Reason);
                    SendOneWay(sender, StandardServices.FILTER_RESPONSE, filterResponse);
                }, TaskContinuationOptions.ExecuteSynchronously);
            }
        }

        /// <summary>
        /// The properties that were asked for (e.g. a sender's, for a handler): by key, or all fixed
        /// ($) ones, or all user ones.
        /// </summary>
        private static Dictionary<string, string> SelectProperties(IEnumerable<KeyValuePair<string, string>> properties, List<string> keys)
        {
            return properties
                .Where(property => keys.Contains(property.Key)
                    || (property.Key.StartsWith("$") && keys.Contains(SessionProperty.ALL_FIXED_PROPERTIES))
                    || (!property.Key.StartsWith("$") && keys.Contains(SessionProperty.ALL_USER_PROPERTIES)))
                .ToDictionary(property => property.Key, property => property.Value);
        }

        /// <summary>
        /// Answers the sender with the receiver's response, or with the receiver's error.
        /// </summary>
        private static void RelayResponse(Task<object> response, Responder responder)
        {
            response.ContinueWith(task =>
            {
                if (task.Status == TaskStatus.RanToCompletion)
                {
                    responder.Respond(task.Result);
                }
                else
                {
                    var failure = FailureOf(task);
                    responder.Fail(failure.Reason, failure.Message);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Why a request to a receiving session did not give a response: the error it answered with,
        /// or its closing first.
        /// </summary>
        private static ServiceFailure FailureOf(Task<object> task)
        {
            switch (task.Exception?.InnerException)
            {
                case ServiceFailure failure:
                    return failure;
                case null:
                    return new ServiceFailure(ErrorReason.SESSION_CLOSED, "The receiving session closed before it responded.");
                case var other:
                    return new ServiceFailure(ErrorReason.COMMUNICATION_FAILURE, other.Message);
            }
        }
    }
}
