// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its connector: it accepts WebSocket connections on 127.0.0.1 (ws, and
// wss with a certificate it makes at start), opens (once authenticated: SecurityServices.cs),
// reconnects and closes sessions, pings them, and dispatches their service requests, by service id,
// to the handlers that the feature files register.
// It reuses the library's own serializers, messages and service definitions, so both ends share one
// wire format.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Serializers;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Connection.Protocol;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Core.Connection.Connectors;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Messaging.Service;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Serialization.Encoding;
using ICredentials = EvteNex.DiffusionCore.Client.Types.ICredentials;

namespace EvteNex.StandIn.Server
{
    /// <summary>
    /// The stand-in server. Tests start it in-process on port 0; the console program on a given port.
    /// </summary>
    public sealed partial class StandInServer : IDisposable
    {
        private const byte PROTOCOL_BYTE = (byte)'#';
        private const byte CONNECT_BYTE = 0;
        private const int TOKEN_LENGTH = 24;

        private readonly int requestedPort;
        private readonly int requestedSecurePort;
        private readonly IReadOnlyDictionary<string, string> passwords;
        private readonly Dictionary<int, IServiceDefinition> definitions;
        private readonly Dictionary<int, Action<ServerSession, object, Responder>> handlers =
            new Dictionary<int, Action<ServerSession, object, Responder>>();
        private readonly ConcurrentDictionary<string, ServerSession> sessionsByToken =
            new ConcurrentDictionary<string, ServerSession>();
        private readonly ConcurrentDictionary<TcpClient, bool> connections = new ConcurrentDictionary<TcpClient, bool>();
        private readonly MessageParser parser = new MessageParser();
        private readonly long serverInstance = RandomNumberGenerator.GetInt32(1, int.MaxValue);
        private long lastSessionValue;
        private long lastConversationId;
        private TcpListener listener;
        private TcpListener secureListener;
        private X509Certificate2 certificate;
        private volatile bool stopped;

        /// <summary>The serializers of the library, by type.</summary>
        internal CommandSerializers Serializers { get; } = new CommandSerializers(Diffusion.DataTypes);

        /// <summary>The port of ws connections, once started.</summary>
        public int Port { get; private set; }

        /// <summary>The port of wss connections, once started; -1 when none was asked for.</summary>
        public int SecurePort { get; private set; } = -1;

        /// <summary>The system ping period announced to each session and kept by the server.</summary>
        public TimeSpan PingPeriod { get; set; } = TimeSpan.FromSeconds(10);

        /// <summary>
        /// A server on 127.0.0.1. Port 0 takes a free port; a negative secure port serves no wss.
        /// A principal named in <paramref name="passwords"/> must bring that password.
        /// </summary>
        public StandInServer(int port = 0, int securePort = -1, IReadOnlyDictionary<string, string> passwords = null)
        {
            requestedPort = port;
            requestedSecurePort = securePort;
            this.passwords = passwords ?? new Dictionary<string, string>();
            definitions = typeof(StandardServices)
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(field => field.GetValue(null))
                .OfType<IServiceDefinition>()
                .GroupBy(definition => definition.Id)
                .ToDictionary(group => group.Key, group => group.First());
            RegisterSessionServices();
            RegisterTopicServices();
            RegisterMessagingServices();
            RegisterTimeSeriesServices();
            RegisterLockServices();
            RegisterClientControlServices();
            RegisterSecurityServices();
            RegisterStoreServices();
            RegisterSubscriptionControlServices();
        }

        // Each feature file of the stand-in registers its handlers in one of these.
        partial void RegisterTopicServices();
        partial void RegisterMessagingServices();
        partial void RegisterTimeSeriesServices();
        partial void RegisterLockServices();
        partial void RegisterClientControlServices();
        partial void RegisterSecurityServices();
        partial void RegisterStoreServices();
        partial void RegisterSubscriptionControlServices();

        /// <summary>
        /// Registers the handler of a service that clients send.
        /// </summary>
        internal void Handle(IServiceDefinition service, Action<ServerSession, object, Responder> handler)
        {
            handlers[service.Id] = handler;
        }

        /// <summary>
        /// Registers the handler of a service that answers at once.
        /// </summary>
        internal void Handle(IServiceDefinition service, Func<ServerSession, object, object> handler)
        {
            Handle(service, (session, request, responder) => responder.Respond(handler(session, request)));
        }

        /// <summary>Raised when a new session has opened (not when one resumes).</summary>
        internal event Action<ServerSession> SessionOpened;

        /// <summary>The open sessions.</summary>
        internal IReadOnlyCollection<ServerSession> Sessions =>
            sessionsByToken.Values.Where(session => !session.Closed).ToList();

        /// <summary>
        /// Starts listening.
        /// </summary>
        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(() => AcceptLoop(listener, false));
            if (requestedSecurePort >= 0)
            {
                certificate = CreateCertificate();
                secureListener = new TcpListener(IPAddress.Loopback, requestedSecurePort);
                secureListener.Start();
                SecurePort = ((IPEndPoint)secureListener.LocalEndpoint).Port;
                Task.Run(() => AcceptLoop(secureListener, true));
            }
        }

        /// <summary>
        /// Drops every connection without closing its session, as a network failure would.
        /// </summary>
        public void DropConnections()
        {
            foreach (var client in connections.Keys.ToList())
            {
                // A connection that is ending on its own may already have let its socket go.
                client.Client?.Close(0);
            }
        }

        public void Dispose()
        {
            stopped = true;
            listener?.Stop();
            secureListener?.Stop();
            DropConnections();
            foreach (var session in sessionsByToken.Values)
            {
                session.Close();
            }
        }

        private static X509Certificate2 CreateCertificate()
        {
            using (var key = RSA.Create(2048))
            {
                var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var names = new SubjectAlternativeNameBuilder();
                names.AddDnsName("localhost");
                names.AddIpAddress(IPAddress.Loopback);
                request.CertificateExtensions.Add(names.Build());
                using (var created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30)))
                {
                    // Exported and loaded again so that the private key can be used by SslStream.
                    return X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null);
                }
            }
        }

        private async Task AcceptLoop(TcpListener from, bool secure)
        {
            while (!stopped)
            {
                TcpClient client;
                try
                {
                    client = await from.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception) when (stopped)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                client.NoDelay = true;
                connections[client] = true;
                _ = Task.Factory.StartNew(() => Serve(client, secure), TaskCreationOptions.LongRunning);
            }
        }

        private void Serve(TcpClient client, bool secure)
        {
            ServerSession session = null;
            WebSocketLink link = null;
            try
            {
                Stream stream = client.GetStream();
                if (secure)
                {
                    var ssl = new SslStream(stream);
                    ssl.AuthenticateAsServer(certificate);
                    stream = ssl;
                }
                link = WebSocketLink.Accept(stream);
                session = OpenOrResume(link, link.ReadFrame(), ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString());
                if (session == null)
                {
                    return;
                }
                ReadMessages(session, link);
            }
            catch (Exception) when (stopped)
            {
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                connections.TryRemove(client, out _);
                client.Dispose();
                session?.ConnectionLost(link);
            }
        }

        /// <summary>
        /// Reads the connect frame and answers it: a new session, a resumed one, or a refusal (null).
        /// </summary>
        private ServerSession OpenOrResume(WebSocketLink link, byte[] frame, string clientIP)
        {
            if (frame == null || frame.Length < 4)
            {
                return null;
            }
            var input = new MemoryStream(frame);
            var version = input.ReadByte();
            var kind = input.ReadByte();
            input.ReadByte(); // client type
            input.ReadByte(); // client API
            if (version != ProtocolFactory.PROTOCOL_VERSION)
            {
                Refuse(link, ResponseCode.DOWNGRADE);
                return null;
            }
            if (kind == CONNECT_BYTE)
            {
                var reconnectionTimeout = EncodedDataCodec.ReadInt32(input);
                var principal = EncodedDataCodec.ReadString(input);
                var credentials = (ICredentials)Serializers.SerializerFor(typeof(ICredentials)).Read(input);
                var proposed = new Dictionary<string, string>();
                var count = EncodedDataCodec.ReadInt32(input);
                for (int i = 0; i < count; i++)
                {
                    var key = EncodedDataCodec.ReadString(input);
                    proposed[key] = EncodedDataCodec.ReadString(input);
                }
                var session = new ServerSession(
                    this,
                    new SessionId(serverInstance, Interlocked.Increment(ref lastSessionValue)),
                    NewToken(),
                    principal,
                    clientIP,
                    reconnectionTimeout,
                    proposed);
                if (!AuthenticateConnection(session, credentials, proposed))
                {
                    Refuse(link, ResponseCode.AUTHENTICATION_FAILED);
                    return null;
                }
                sessionsByToken[session.Token] = session;
                session.Attach(link);
                Respond(link, ResponseCode.OK, session);
                session.StartPings();
                SessionOpened?.Invoke(session);
                return session;
            }
            else
            {
                var token = EncodedDataCodec.ReadString(input);
                EncodedDataCodec.ReadInt32(input); // messages the client still holds
                var lastReceived = EncodedDataCodec.ReadInt32(input); // last message the client received
                if (!sessionsByToken.TryGetValue(token, out var session)
                    || !session.TryResume(link, lastReceived, code => Respond(link, code, session)))
                {
                    Refuse(link, ResponseCode.UNKNOWN_SESSION);
                    return null;
                }
                return session;
            }
        }

        /// <summary>
        /// Whether the credentials are the password given for the principal on the command line
        /// (or the principal was given none).
        /// </summary>
        private bool HasPassword(string principal, ICredentials credentials)
        {
            return !passwords.TryGetValue(principal ?? string.Empty, out var password)
                || Credentials.CreatePasswordCredentials(password).Equals(credentials);
        }

        private static string NewToken()
        {
            const string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var token = new char[TOKEN_LENGTH];
            for (int i = 0; i < token.Length; i++)
            {
                token[i] = characters[RandomNumberGenerator.GetInt32(characters.Length)];
            }
            return new string(token);
        }

        private static void Refuse(WebSocketLink link, ResponseCode code)
        {
            link.WriteFrame(new[] { PROTOCOL_BYTE, ProtocolFactory.PROTOCOL_VERSION, (byte)code });
        }

        private void Respond(WebSocketLink link, ResponseCode code, ServerSession session)
        {
            var output = new MemoryStream();
            output.WriteByte(PROTOCOL_BYTE);
            output.WriteByte(ProtocolFactory.PROTOCOL_VERSION);
            output.WriteByte((byte)code);
            EncodedDataCodec.WriteInt64(output, session.Id.ServerInstance);
            EncodedDataCodec.WriteInt64(output, session.Id.Value);
            var token = Encoding.ASCII.GetBytes(session.Token);
            output.Write(token, 0, token.Length);
            EncodedDataCodec.WriteInt64(output, (long)PingPeriod.TotalMilliseconds);
            // The client resends its messages from this number on: those after the ones received.
            EncodedDataCodec.WriteInt32(output, session.ReceivedMessages + 1);
            link.WriteFrame(output.ToArray());
        }

        private void ReadMessages(ServerSession session, WebSocketLink link)
        {
            while (true)
            {
                var frame = link.ReadFrame();
                if (frame == null || frame.Length == 0)
                {
                    return;
                }
                session.ReceivedMessages++;
                if (MessageTypeConverter.FromByte(frame[0]) == MessageType.CLOSE)
                {
                    session.Abort(CloseReason.CLOSED_BY_CLIENT);
                    return;
                }
                var buffer = new ByteBuffer(frame.Length, false);
                buffer.Put(frame, 1, frame.Length - 1);
                buffer.Flip();
                var message = parser.ParseMessage(frame[0], buffer);
                if (message is ServiceMessage serviceMessage)
                {
                    var body = serviceMessage.Body.AsInputStream();
                    switch (serviceMessage.Type)
                    {
                        case MessageType.SERVICE_REQUEST:
                            Dispatch(session, body);
                            break;
                        case MessageType.SERVICE_RESPONSE:
                            session.Complete(new ConversationId(EncodedDataCodec.ReadInt64(body)), body);
                            break;
                        case MessageType.SERVICE_ERROR:
                            var cid = new ConversationId(EncodedDataCodec.ReadInt64(body));
                            var description = EncodedDataCodec.ReadString(body);
                            session.Complete(cid, null, new ServiceFailure(new ErrorReason(EncodedDataCodec.ReadInt32(body), description), description));
                            break;
                    }
                }
            }
        }

        private void Dispatch(ServerSession session, Stream body)
        {
            var serviceId = EncodedDataCodec.ReadInt32(body);
            var cid = new ConversationId(EncodedDataCodec.ReadInt64(body));
            definitions.TryGetValue(serviceId, out var definition);
            var responder = new Responder(this, session, cid, definition);
            if (definition == null || !handlers.TryGetValue(serviceId, out var handler))
            {
                responder.Fail(ErrorReason.UNHANDLED_MESSAGE, "The stand-in server has no handler for service " + serviceId);
                return;
            }
            object request;
            try
            {
                request = Serializers.SerializerFor(definition.RequestType).Read(body);
            }
            catch (Exception e) when (e is IOException || e is ArgumentException)
            {
                responder.Fail(ErrorReason.INVALID_DATA, e.Message);
                return;
            }
            try
            {
                handler(session, request, responder);
            }
            catch (ServiceFailure failure)
            {
                responder.Fail(failure.Reason, failure.Message);
            }
        }

        /// <summary>
        /// Sends a request of the server's own to a session; the task ends with the response.
        /// </summary>
        internal Task<object> SendRequest(ServerSession session, IServiceDefinition service, object request)
        {
            var cid = new ConversationId(Interlocked.Increment(ref lastConversationId));
            var completion = session.Expect(cid, service);
            session.Send(ServiceMessage.CreateRequest(service.Id, cid, Serializers.SerializerFor(service.RequestType), request));
            return completion;
        }

        /// <summary>
        /// Sends a one-way request (conversation id 0, no reply) to a session.
        /// </summary>
        internal void SendOneWay(ServerSession session, IServiceDefinition service, object request)
        {
            session.Send(ServiceMessage.CreateRequest(service.Id, ConversationId.ONE_WAY, Serializers.SerializerFor(service.RequestType), request));
        }

        internal void Forget(ServerSession session)
        {
            sessionsByToken.TryRemove(session.Token, out _);
        }
    }

    /// <summary>
    /// Answers one request: with a response, or with an error.
    /// </summary>
    internal sealed class Responder
    {
        private readonly StandInServer server;
        private readonly ServerSession session;
        private readonly ConversationId cid;
        private readonly IServiceDefinition service;
        private int answered;

        public Responder(StandInServer server, ServerSession session, ConversationId cid, IServiceDefinition service)
        {
            this.server = server;
            this.session = session;
            this.cid = cid;
            this.service = service;
        }

        public void Respond(object response)
        {
            if (Interlocked.Exchange(ref answered, 1) == 0)
            {
                session.Send(ServiceMessage.CreateResponse(cid, server.Serializers.SerializerFor(service.ResponseType), response));
            }
        }

        public void Fail(ErrorReason reason, string description)
        {
            if (Interlocked.Exchange(ref answered, 1) == 0)
            {
                session.Send(ServiceMessage.CreateError(cid, reason, description));
            }
        }
    }

    /// <summary>
    /// Thrown by a handler to answer its request with an error.
    /// </summary>
    internal sealed class ServiceFailure : InvalidOperationException
    {
        public ErrorReason Reason { get; }

        public ServiceFailure(ErrorReason reason, string message) : base(message)
        {
            Reason = reason;
        }
    }
}
