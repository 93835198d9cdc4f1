// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its record of one client session: identity, principal, properties,
// the connection it is reached on, the messages it was last sent (sent again after a reconnection),
// the requests the server is waiting on, and its lifetime (kept for its reconnection timeout when its
// connection is lost, then closed).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Connection;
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
        // How many of the last messages sent are kept to send again after a reconnection.
        private const int RECOVERY_BUFFER_SIZE = 1000;

        private readonly StandInServer server;
        private readonly ConcurrentDictionary<long, (TaskCompletionSource<object> completion, IServiceDefinition service)> pending =
            new ConcurrentDictionary<long, (TaskCompletionSource<object>, IServiceDefinition)>();
        private readonly object gate = new object();
        // Numbers the messages sent and writes them in that order; taken before gate.
        private readonly object sendGate = new object();
        private readonly Queue<byte[]> recent = new Queue<byte[]>();
        private int sentMessages;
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
        /// Takes a new connection for a session whose connection was lost, if it is still kept,
        /// and answers it: RECONNECTED followed by the messages after the last one the client
        /// received when all are still kept, else RECONNECTED_WITH_MESSAGE_LOSS, after which both
        /// ends count their messages from 0 again.
        /// </summary>
        public bool TryResume(WebSocketLink newLink, int lastReceived, Action<ResponseCode> respond)
        {
            bool replaced;
            lock (gate)
            {
                if (Closed)
                {
                    return false;
                }
                replaced = link != null;
                // Closed first, so that a send blocked on it gives way; what is sent until the new
                // link is attached is kept and sent after the answer.
                link?.Dispose();
                link = null;
                lossCount++;
            }
            lock (sendGate)
            {
                Attach(newLink);
                var firstKept = sentMessages - recent.Count;
                if (lastReceived >= firstKept && lastReceived <= sentMessages)
                {
                    respond(ResponseCode.RECONNECTED);
                    foreach (var frame in recent.Skip(lastReceived - firstKept))
                    {
                        Write(frame);
                    }
                }
                else
                {
                    recent.Clear();
                    sentMessages = 0;
                    ReceivedMessages = 0;
                    respond(ResponseCode.RECONNECTED_WITH_MESSAGE_LOSS);
                }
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
        /// Sends a message if the session is connected, and keeps it among the last messages sent,
        /// to send again after a reconnection if the client did not receive it.
        /// </summary>
        public void Send(IMessage message)
        {
            var output = new MemoryStream();
            message.Write(output);
            var frame = output.ToArray();
            lock (sendGate)
            {
                sentMessages++;
                recent.Enqueue(frame);
                if (recent.Count > RECOVERY_BUFFER_SIZE)
                {
                    recent.Dequeue();
                }
                Write(frame);
            }
        }

        private void Write(byte[] frame)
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
            try
            {
                current.WriteFrame(frame);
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
