// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its record of one client session: identity, principal, properties,
// the connection it is reached on, the requests the server is waiting on, and its lifetime (kept for
// its reconnection timeout when its connection is lost, then closed).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Commands.Ping;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Session;

namespace EvteNex.StandIn.Server
{
    /// <summary>
    /// One session of the stand-in server.
    /// </summary>
    internal sealed partial class ServerSession
    {
        private readonly StandInServer server;
        private readonly ConcurrentDictionary<long, (TaskCompletionSource<object> completion, IServiceDefinition service)> pending =
            new ConcurrentDictionary<long, (TaskCompletionSource<object>, IServiceDefinition)>();
        private readonly object gate = new object();
        private WebSocketLink link;
        private Timer pingTimer;
        private int lossCount;
        private Action<ServerSession> closing;

        public SessionId Id { get; }
        public string Token { get; }
        public string Principal { get; set; }
        public int ReconnectionTimeout { get; }

        /// <summary>The session's properties: the fixed ones and those the client proposed.</summary>
        public ConcurrentDictionary<string, string> Properties { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>How many messages the server has read from this session.</summary>
        public int ReceivedMessages { get; set; }

        public bool Closed { get; private set; }

        /// <summary>Why the session closed; null while it is open.</summary>
        public CloseReason CloseReason { get; private set; }

        /// <summary>
        /// Raised once, when the session closes; a handler added after that is called at once.
        /// </summary>
        public event Action<ServerSession> Closing
        {
            add
            {
                lock (gate)
                {
                    if (!Closed)
                    {
                        closing += value;
                        return;
                    }
                }
                value(this);
            }
            remove
            {
                lock (gate)
                {
                    closing -= value;
                }
            }
        }

        /// <summary>Raised when the session's connection is lost without a close (the session is kept).</summary>
        public event Action<ServerSession> Disconnected;

        public ServerSession(StandInServer server, SessionId id, string token, string principal, string clientIP,
            int reconnectionTimeout, IReadOnlyDictionary<string, string> proposedProperties)
        {
            this.server = server;
            Id = id;
            Token = token;
            Principal = principal;
            ReconnectionTimeout = reconnectionTimeout;
            foreach (var property in proposedProperties)
            {
                Properties[property.Key] = property.Value;
            }
            Properties[SessionProperty.SESSION_ID] = id.ToString();
            Properties[SessionProperty.PRINCIPAL] = principal;
            Properties[SessionProperty.CLIENT_IP] = clientIP;
            // The connect frame's client type code has no name in the library; this library's
            // client is the only one that connects here.
            Properties[SessionProperty.CLIENT_TYPE] = "DOTNET";
            Properties[SessionProperty.CONNECTOR] = "stand-in";
            Properties[SessionProperty.TRANSPORT] = "WEBSOCKET";
            Properties[SessionProperty.ROLES] = string.Empty;
            Properties[SessionProperty.START_TIME] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        }

        public void Attach(WebSocketLink newLink)
        {
            lock (gate)
            {
                link = newLink;
            }
        }

        /// <summary>
        /// Takes a new connection for a session whose connection was lost, if it is still kept.
        /// </summary>
        public bool TryResume(WebSocketLink newLink)
        {
            bool replaced;
            lock (gate)
            {
                if (Closed)
                {
                    return false;
                }
                replaced = link != null;
                link?.Dispose();
                link = newLink;
                lossCount++;
            }
            if (replaced)
            {
                // The old connection was lost before the server saw it end.
                Disconnected?.Invoke(this);
            }
            return true;
        }

        /// <summary>
        /// The connection ended without a close: the session is kept for its reconnection timeout.
        /// </summary>
        public void ConnectionLost(WebSocketLink lostLink)
        {
            int loss;
            lock (gate)
            {
                if (Closed || link != lostLink)
                {
                    return;
                }
                link = null;
                loss = lossCount;
            }
            Disconnected?.Invoke(this);
            Task.Delay(Math.Max(0, ReconnectionTimeout)).ContinueWith(_ =>
            {
                lock (gate)
                {
                    if (link != null || loss != lossCount)
                    {
                        return;
                    }
                }
                Close(CloseReason.CONNECTION_LOST);
            });
        }

        public void StartPings()
        {
            var period = server.PingPeriod;
            lock (gate)
            {
                // A session closed before its pings start gets none.
                if (period > TimeSpan.Zero && !Closed)
                {
                    pingTimer = new Timer(_ => SendSystemPing(), null, period, period);
                }
            }
        }

        private void SendSystemPing()
        {
            try
            {
                server.SendRequest(this, StandardServices.SYSTEM_PING, PingRequest.INSTANCE);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Sends a message if the session is connected; a message for a lost connection is dropped.
        /// </summary>
        public void Send(IMessage message)
        {
            WebSocketLink current;
            lock (gate)
            {
                current = link;
            }
            if (current == null)
            {
                return;
            }
            var output = new MemoryStream();
            message.Write(output);
            try
            {
                current.WriteFrame(output.ToArray());
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
        }

        public Task<object> Expect(ConversationId cid, IServiceDefinition service)
        {
            var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            pending[cid.Id] = (completion, service);
            if (Closed)
            {
                // Closed meanwhile: Close may not have seen this request to cancel it.
                completion.TrySetCanceled();
            }
            return completion.Task;
        }

        /// <summary>
        /// Ends a request of the server's with the client's response body, or with its error.
        /// </summary>
        public void Complete(ConversationId cid, Stream body, ServiceFailure error = null)
        {
            if (!pending.TryRemove(cid.Id, out var entry))
            {
                return;
            }
            if (error != null)
            {
                entry.completion.TrySetException(error);
                return;
            }
            try
            {
                entry.completion.TrySetResult(server.Serializers.SerializerFor(entry.service.ResponseType).Read(body));
            }
            catch (Exception e)
            {
                entry.completion.TrySetException(e);
            }
        }

        /// <summary>
        /// Closes the session: its connection is closed and its state released. Without a reason,
        /// the server closed it.
        /// </summary>
        public void Close(CloseReason reason = null)
        {
            WebSocketLink current;
            Action<ServerSession> handlers;
            lock (gate)
            {
                if (Closed)
                {
                    return;
                }
                Closed = true;
                CloseReason = reason ?? CloseReason.SERVER_CLOSING;
                current = link;
                link = null;
                handlers = closing;
                closing = null;
            }
            pingTimer?.Dispose();
            current?.Dispose();
            foreach (var entry in pending.Values)
            {
                entry.completion.TrySetCanceled();
            }
            server.Forget(this);
            handlers?.Invoke(this);
        }

        /// <summary>
        /// Tells the client that the session ends (abort) and closes it.
        /// </summary>
        public void Abort(CloseReason reason)
        {
            Send(new AbortMessage());
            Close(reason);
        }

        /// <summary>
        /// The abort notification: its type byte alone. The library's AbortNotificationMessage is
        /// not written by its own class.
        /// </summary>
        private sealed class AbortMessage : IMessage
        {
            public MessageType Type => MessageType.ABORT;

            public int Size => 0;

            public void Write(Stream outputStream) => outputStream.WriteByte(Type.ToByte());
        }
    }
}
