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
using EvteNex.ClientInterface.Client.Callbacks;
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

        /// <summary>Raised once, when the session closes.</summary>
        public event Action<ServerSession> Closing;

        /// <summary>Raised when the session's connection is lost without a close (the session is kept).</summary>
        public event Action<ServerSession> Disconnected;

        public ServerSession(StandInServer server, SessionId id, string token, string principal, int reconnectionTimeout,
            IReadOnlyDictionary<string, string> proposedProperties)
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
            Properties["$SessionId"] = id.ToString();
            Properties["$Principal"] = principal;
            Properties["$ClientIP"] = "127.0.0.1";
            Properties["$ClientType"] = "DOTNET";
            Properties["$Connector"] = "stand-in";
            Properties["$Transport"] = "WEBSOCKET";
            Properties["$Roles"] = string.Empty;
            Properties["$StartTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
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
            if (period > TimeSpan.Zero)
            {
                pingTimer = new Timer(_ => SendSystemPing(), null, period, period);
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
            return completion.Task;
        }

        /// <summary>
        /// Ends a request of the server's with the client's response body, or its error (a
        /// <see cref="ServiceFailure"/> when the reason is given).
        /// </summary>
        public void Complete(ConversationId cid, Stream body, string error, ErrorReason reason = null)
        {
            if (!pending.TryRemove(cid.Id, out var entry))
            {
                return;
            }
            if (error != null)
            {
                entry.completion.TrySetException(reason == null ? new InvalidOperationException(error) : new ServiceFailure(reason, error));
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
            }
            pingTimer?.Dispose();
            current?.Dispose();
            foreach (var entry in pending.Values)
            {
                entry.completion.TrySetCanceled();
            }
            server.Forget(this);
            Closing?.Invoke(this);
        }
    }
}
