using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Utils;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Session filter subscribe and unsubscribe result.
    /// </summary>
    internal sealed class CloseClientFilterResult
    {
        /// <summary>
        /// A count of all selected client sessions.
        /// </summary>
        public int Selected { get; }

        /// <summary>
        /// Errors for any session ids which can not be subscribed, for various
        /// reasons.
        /// </summary>
        public IReadOnlyList<IErrorReport> Errors { get; }

        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="selected">Selected.</param>
        /// <param name="errors">Errors <see cref="IReadOnlyList{T}"/>.</param>
        public CloseClientFilterResult(int selected, IReadOnlyList<IErrorReport> errors) {
            Selected = selected;
            // A null error list is refused, so Equals, GetHashCode and ToString can use Errors
            // without checking.
            Errors = errors ?? throw new ArgumentNullException(nameof(errors));
        }

        /// <summary>
        /// States if the specified <paramref name="obj"/> is equal to the current instance
        /// </summary>
        /// <param name="obj">
        /// The instance to compare with the current instance.
        /// </param>
        /// <returns>
        /// True if the specified <paramref name="obj"/> is equal to the current instance; otherwise, false.
        /// </returns>
        public override bool Equals(object obj) {
            if (this == obj) {
                return true;
            }

            // Errors are compared in order, so the same reports in another order are not equal.
            return obj is CloseClientFilterResult result
                && Selected == result.Selected
                && Errors.SequenceEqual(result.Errors);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current instance.
        /// </returns>
        public override int GetHashCode() {
            return HashCode.Combine(
                Selected.GetHashCode(),
                HashCode.GetValueHashCode(Errors));
        }

        /// <summary>
        /// Returns a string that represents the current instance options.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current object.
        /// </returns>
        public override string ToString() {
            return $"Selected={Selected}, Errors=[{string.Join(", ", Errors)}]";
        }
    }

    /// <summary>
    /// Serializer for <see cref="CloseClientFilterResult"/>.
    /// </summary>
    internal sealed class CloseClientFilterResultSerializer
        : AbstractSerializer<CloseClientFilterResult>
    {
        private readonly ErrorReportSerializer errorReportSerializer;

        public CloseClientFilterResultSerializer(
            ErrorReportSerializer errorReportSerializer) {
            this.errorReportSerializer = errorReportSerializer;
        }

        public override void Write(
            Stream output,
            CloseClientFilterResult value) {
            // The selected count goes first, then the error list; ReadUnchecked must read them
            // back in this order.
            EncodedDataCodec.WriteInt32(output, value.Selected);
            WriteReadonlyCollection(output, errorReportSerializer, value.Errors);
        }

        protected override CloseClientFilterResult ReadUnchecked(Stream input) {
            var selected = EncodedDataCodec.ReadInt32(input);
            var errors = ReadList(input, errorReportSerializer).AsReadOnly();

            return new CloseClientFilterResult(selected, errors);
        }
    }

    /// <summary>
    /// Serializer for <see cref="ClientFilterRequestBase"/>.
    /// </summary>
    /// <typeparam name="T">
    /// The type which extends <see cref="ClientFilterRequestBase"/>.
    /// </typeparam>
    internal abstract class AbstractClientFilterRequestSerializer<T>
        : AbstractSerializer<T>
        where T : ClientFilterRequestBase, new() {
        protected override T ReadUnchecked(Stream input) {
            // The three strings are read in the same order Write sends them: session filter, topic
            // selector, scope.
            var sessionFilter = EncodedDataCodec.ReadString(input);
            var topicSelector = EncodedDataCodec.ReadString(input);
            var scope = EncodedDataCodec.ReadString(input);
            // The new() constraint lets the request be built through its parameterless constructor
            // and then filled in.
            return new T {SessionFilter = sessionFilter, TopicSelector = topicSelector, Scope = scope};
        }

        public override void Write(Stream output, T value) {
            EncodedDataCodec.WriteString(output, value.SessionFilter);
            EncodedDataCodec.WriteString(output, value.TopicSelector);
            EncodedDataCodec.WriteString(output, value.Scope);
        }
    }

    /// <summary>
    /// Abstract base class for request messages that only need to
    /// contain a session ID.
    /// </summary>
    internal abstract class AbstractSessionIdRequest
    {
        /// <summary>
        /// Gets the {@link IInternalSessionId session ID} of the client.
        /// </summary>
        public IInternalSessionId SessionId { get; private set; }

        protected AbstractSessionIdRequest(IInternalSessionId sessionId) {
            // A null session id is refused, so equality and hashing can use SessionId without
            // checking.
            SessionId = sessionId ?? throw new ArgumentNullException(nameof(sessionId));
        }

        /// <summary>
        /// This method can be overridden by subclasses in order to append details about
        /// that subclass, so that toString can supply a fuller description.
        /// </summary>
        /// <param name="result">Result to append strings details to.</param>
        protected virtual void AppendStringDetails(System.Text.StringBuilder result) {
            result.Append(SessionId);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current instance.
        /// </returns>
        public override int GetHashCode() {
            return HashCode.Combine(SessionId.GetHashCode());
        }

        /// <summary>
        /// States if the specified <paramref name="obj"/> is equal to the current instance
        /// </summary>
        /// <param name="obj">
        /// The instance to compare with the current instance.
        /// </param>
        /// <returns>
        /// True if the specified <paramref name="obj"/> is equal to the current instance; otherwise, false.
        /// </returns>
        public override bool Equals(object obj) {
            if (this == obj) {
                return true;
            }

            return obj is AbstractSessionIdRequest request
                && SessionId.Equals(request.SessionId);
        }

        /// <summary>
        /// Returns a string that represents the current instance options.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current object.
        /// </returns>
        public override string ToString() {
            var result = new System.Text.StringBuilder(50);
            result.Append(GetType().Name).Append(" [");
            AppendStringDetails(result);
            result.Append("]");

            return result.ToString();
        }
    }

    /// <summary>
    /// Base class for serializers for requests that only need to
    /// contain a session ID.
    /// </summary>
    internal abstract class AbstractSessionIdRequestSerializer<T>
        : AbstractSerializer<T>
        where T : AbstractSessionIdRequest {
        private readonly SessionIdSerializer theSessionIdSerializer;

        /// <summary>
        /// Writes the additional details held in the value to the stream.
        /// </summary>
        /// <param name="output">
        /// The stream to write the value to.
        /// </param>
        /// <param name="value">
        /// The subclass of <see cref="AbstractSessionIdRequest"/>
        /// to be serialized.
        /// </param>
        protected abstract void CompleteWrite(Stream output, T value);

        /// <summary>
        /// Creates a new instance of the specific subclass of
        /// <see cref="AbstractSessionIdRequest"/>, using the
        /// <paramref name="sessionId"/> supplied.
        /// </summary>
        /// <param name="input">
        /// The stream to read the value from.
        /// </param>
        /// <param name="sessionId">
        /// The <see cref="IInternalSessionId"/>.
        /// </param>
        /// <returns>
        /// The subclass of <see cref="AbstractSessionIdRequest"/>.
        /// </returns>
        protected abstract T CompleteRead(
            Stream input,
            IInternalSessionId sessionId);

        protected AbstractSessionIdRequestSerializer(SessionIdSerializer sessionIdSerializer) {
            theSessionIdSerializer = sessionIdSerializer;
        }

        /// <summary>
        /// The session id always comes first on the wire, then whatever the subclass adds; reads
        /// follow the same order.
        /// </summary>
        public override void Write(Stream output, T value) {
            theSessionIdSerializer.Write(output, value.SessionId);
            CompleteWrite(output, value);
        }

        protected override T ReadUnchecked(Stream input) {
            var sessionId = theSessionIdSerializer.Read(input);
            return CompleteRead(input, sessionId);
        }
    }

    /// <summary>
    /// Base class for other wrapper classes. Provides default implementations of
    /// equals, hashCode and toString.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the wrapped object.
    /// </typeparam>
    internal abstract class AbstractWrapper<T>
    {
        /// <summary>
        /// Gets the wrapped value.
        /// </summary>
        public T Wrapped { get; private set; }

        protected AbstractWrapper(T wrapped) {
            // A null value is refused because Equals, GetHashCode and ToString all use Wrapped
            // directly.
            if (wrapped == null) {
                throw new ArgumentNullException(nameof(wrapped));
            }

            Wrapped = wrapped;
        }

        protected bool Equals(AbstractWrapper<T> other) {
            // Wrapped collections are compared element by element, and anything else with its own
            // Equals.
            var wrapped = Wrapped as System.Collections.IEnumerable;
            return wrapped != null
                ? DiffusionCore.Utilities.EnumerableHelpers.SequenceEquals(
                    wrapped,
                    other.Wrapped as System.Collections.IEnumerable)
                : Wrapped.Equals(other.Wrapped);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) {
                return false;
            }

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            return obj is AbstractWrapper<T> other && Equals(other);
        }

        public override int GetHashCode() {
            // For wrapped collections this hash comes from the collection's own GetHashCode, not
            // from its elements.
            return Wrapped.GetHashCode();
        }

        public override string ToString() {
            return $"{GetType().Name}[{Wrapped}]";
        }
    }

    /// <summary>
    /// Base class for requests upon client filters.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class ClientFilterRequestBase
    {
        internal string SessionFilter { get; set; }

        internal string TopicSelector { get; set; }

        internal string Scope { get; set; }

        protected ClientFilterRequestBase(
            string sessionFilter,
            string topicSelector,
            string scope) {
            SessionFilter = sessionFilter;
            TopicSelector = topicSelector;
            Scope = scope;
        }

        protected bool Equals(ClientFilterRequestBase other) {
            // TopicSelector and Scope go through the static object Equals, so two null values
            // count as equal.
            return string.Equals(SessionFilter, other.SessionFilter) &&
                   Equals(TopicSelector, other.TopicSelector) &&
                   Equals(Scope, other.Scope);
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            return obj is ClientFilterRequestBase other && Equals(other);
        }

        public override int GetHashCode() {
            // The parameterless request constructors leave all three strings null, so hashing such
            // a request throws.
            return HashCode.Combine(
                SessionFilter.GetHashCode(),
                TopicSelector.GetHashCode(),
                Scope.GetHashCode());
        }

        public override string ToString() {
            return $"{GetType().Name}[{SessionFilter}, {TopicSelector}, {Scope}]";
        }
    }

    /// <summary>
    /// Base class for results of subscribing with a client filter.
    /// </summary>
    internal abstract class ClientFilterResultBase
    {
        /// <summary>
        /// the number of clients selected.
        /// </summary>
        internal int NumberSelected { get; set; }

        /// <summary>
        /// Errors for any session ids which can not be subscribed, for various
        /// reasons.
        /// </summary>
        internal IReadOnlyList<IErrorReport> Errors { get; set; }

        /// <summary>
        /// Gets/Sets the result of running the subscription query across
        /// the target session population.
        /// </summary>
        internal FilterResult Result { get; set; }

        /// <summary>
        /// Whether the result is a success.
        /// </summary>
        internal bool IsSuccess => Result == FilterResult.Success;

        /// <summary>
        /// Construct with number of topics selected
        /// </summary>
        /// <param name="numberSelected">
        /// the number of clients selected.
        /// </param>
        protected ClientFilterResultBase(int numberSelected) {
            // Building from a count always marks success and starts with an empty error list.
            Result = FilterResult.Success;
            NumberSelected = numberSelected;
            Errors = new List<IErrorReport>();
        }

        /// <summary>
        /// Constructs with errors.
        /// </summary>
        /// <param name="errors">
        /// Errors encountered.
        /// </param>
        protected ClientFilterResultBase(List<IErrorReport> errors) {
            // Building from errors always marks the result as a failure with zero sessions
            // selected; a null list becomes empty so that Equals, GetHashCode and ToString can use
            // Errors without a null check.
            Result = FilterResult.Failure;
            NumberSelected = 0;
            Errors = errors ?? new List<IErrorReport>();
        }

        protected bool Equals(ClientFilterResultBase other) {
            return NumberSelected == other.NumberSelected &&
                   Errors.SequenceEqual(other.Errors);
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            return obj is ClientFilterResultBase other && Equals(other);
        }

        public override int GetHashCode() {
            return HashCode.Combine(
                NumberSelected.GetHashCode(),
                HashCode.GetValueHashCode(Errors));
        }

        public override string ToString() {
            return
                $@"{GetType().Name}[{NumberSelected}, {Errors.ToArray().ToElementString()
                }]";
        }
    }

    /// <summary>
    /// Base class for serializers for responses to subscribing with a client
    /// session filter.
    /// </summary>
    /// <typeparam name="T">
    /// The type of response which extends <see cref="ClientFilterResultBase"/>.
    /// </typeparam>
    internal abstract
        class ClientFilterResultSerializerBase<T> : AbstractSerializer<T>
        where T : ClientFilterResultBase, new() {
        private readonly Func<FilterResult, int, T> onSuccess;
        private readonly Func<FilterResult, IReadOnlyList<IErrorReport>, T> onError;
        private readonly ErrorReportSerializer errorReportSerializer;

        protected ClientFilterResultSerializerBase(
            Func<FilterResult, int, T> onSuccess,
            Func<FilterResult, IReadOnlyList<IErrorReport>, T> onError,
            ErrorReportSerializer errorReportSerializer) {
            this.onSuccess = onSuccess;
            this.onError = onError;
            this.errorReportSerializer = errorReportSerializer;
        }

        protected override T ReadUnchecked(Stream input) {
            // The status byte picks the layout of the rest of the message: 0 is followed by the
            // selected count, 1 by a list of error reports. Any other value stops the read with an
            // IOException rather than guessing a layout.
            var status = (FilterResult)EncodedDataCodec.ReadByte(input);
            switch (status) {
                case FilterResult.Success:
                    var numberSelected = EncodedDataCodec.ReadInt32(input);
                    return onSuccess(
                        status,
                        numberSelected);

                case FilterResult.Failure:
                    var errors = ReadList(input, errorReportSerializer);
                    // The list is copied with ToList so the result holds its own list.
                    return onError(status, errors.ToList());

                default:

                    throw new IOException("Unexpected status: " + status);
            }
        }

        public override void Write(Stream output, T value) {
            // The byte values written here must match the FilterResult values checked in
            // ReadUnchecked; reading then turns 0 back into Success and 1 into Failure.
            if (value.IsSuccess) {
                EncodedDataCodec.WriteByte(output, 0);
                EncodedDataCodec.WriteInt32(output, value.NumberSelected);
            } else {
                EncodedDataCodec.WriteByte(output, 1);
                // On failure only the errors are sent, so NumberSelected is not on the wire and a
                // read failure result keeps the default count of zero.
                WriteCollection(output, errorReportSerializer, value.Errors.ToList());
            }
        }
    }

    /// <summary>
    /// Encapsulates request to subscribe sessions with a client filter.
    /// </summary>
    internal class ClientFilterSubscribeRequest : ClientFilterRequestBase
    {
        /// <summary>
        /// Empty constructor required for MBean compliance .
        /// </summary>
        public ClientFilterSubscribeRequest()
            : this(null, null, null) {
        }

        /// <summary>
        /// Constructs client filter query with given expression and scope.
        /// </summary>
        /// <param name="sessionFilter">
        /// a session query filter expression.
        /// </param>
        /// <param name="topicSelector">
        /// a topic selector expression.
        /// </param>
        /// <param name="scope">
        /// the scope of subscribing a session.
        /// </param>
        public ClientFilterSubscribeRequest(
            string sessionFilter,
            string topicSelector,
            string scope)
            : base(sessionFilter, topicSelector, scope) {
        }
    }

    /// <summary>
    /// Serializer for request to subscribing client sessions using a session filter.
    /// </summary>
    internal class ClientFilterSubscribeRequestSerializer
        : AbstractClientFilterRequestSerializer<ClientFilterSubscribeRequest> {
    }

    /// <summary>
    /// Encapsulates result of subscribing client sessions using a session
    /// filter.
    /// </summary>
    internal class ClientFilterSubscribeResult : ClientFilterResultBase
    {
        /// <summary>
        /// Empty constructor required for MBean compliance .
        /// </summary>
        public ClientFilterSubscribeResult()
            : base((List<IErrorReport>)null) {
        }

        /// <summary>
        /// Constructor that initialises with the number of clients
        /// selected.
        /// </summary>
        /// <param name="numberSelected">
        /// the number of clients selected.
        /// </param>
        public ClientFilterSubscribeResult(int numberSelected)
            : base(numberSelected) {
        }

        /// <summary>
        /// Constructor that initialises result with error list.
        /// </summary>
        /// <param name="errors">
        /// Errors for any session ids which can not be subscribed, for various
        /// reasons.
        /// </param>
        public ClientFilterSubscribeResult(List<IErrorReport> errors)
            : base(errors) {
        }
    }

    /// <summary>
    /// Serializer for results of subscribing client sessions using a client session
    /// filter.
    /// </summary>
    internal class ClientFilterSubscribeResultSerializer
        : ClientFilterResultSerializerBase<ClientFilterSubscribeResult> {
        /// <summary>
        /// The callbacks use the parameterless constructor and then overwrite Result, so the
        /// Failure status and empty error list it sets up are replaced by what was read.
        /// </summary>
        public ClientFilterSubscribeResultSerializer(
            ErrorReportSerializer errorReportSerializer)
            : base((result, number) => new ClientFilterSubscribeResult {
                    Result = result, NumberSelected = number
                },
                (result, errors) => new ClientFilterSubscribeResult {
                    Result = result,
                    Errors = errors
                },
                errorReportSerializer) {
        }
    }

    /// <summary>
    /// Encapsulates request to unsubscribe sessions with a client filter.
    /// </summary>
    internal class ClientFilterUnsubscribeRequest : ClientFilterRequestBase
    {
        /// <summary>
        /// Empty constructor required for MBean compliance.
        /// </summary>
        public ClientFilterUnsubscribeRequest()
            : base(null, null, null) {
        }

        /// <summary>
        /// Constructor which sets the client query expression and the scope
        /// of the client query.
        /// </summary>
        /// <param name="sessionFilter">
        /// a session query filter expression.
        /// </param>
        /// <param name="topicSelector">
        /// a topic selector expression.
        /// </param>
        /// <param name="scope">
        /// the scope of unsubscribing a session.
        /// </param>
        public ClientFilterUnsubscribeRequest(
            string sessionFilter,
            string topicSelector,
            string scope)
            : base(sessionFilter, topicSelector, scope) {
        }
    }

    /// <summary>
    /// Serializer for request to unsubscribing client sessions with a client filter.
    /// </summary>
    internal class ClientFilterUnsubscribeRequestSerializer
        : AbstractClientFilterRequestSerializer<ClientFilterUnsubscribeRequest> {
    }

    /// <summary>
    /// Encapsulates result of unsubscribing client sessions using a session
    /// filter.
    /// </summary>
    internal class ClientFilterUnsubscribeResult : ClientFilterResultBase
    {
        /// <summary>
        /// Constructs default.
        /// </summary>
        public ClientFilterUnsubscribeResult()
            : base((List<IErrorReport>)null) {
        }

        /// <summary>
        /// Constructor that initialises with the number of clients
        /// selected.
        /// </summary>
        /// <param name="numberSelected">
        /// the number of clients selected.
        /// </param>
        public ClientFilterUnsubscribeResult(int numberSelected)
            : base(numberSelected) {
        }

        /// <summary>
        /// Constructor that initialises result with error list.
        /// </summary>
        /// <param name="errors">
        /// Errors for any session ids which can not be subscribed, for various
        /// reasons.
        /// </param>
        public ClientFilterUnsubscribeResult(List<IErrorReport> errors)
            : base(errors) {
        }
    }

    /// <summary>
    /// Serializer for results of unsubscribing client sessions using a client session
    /// filter.
    /// </summary>
    internal class ClientFilterUnsubscribeResultSerializer
        : ClientFilterResultSerializerBase<ClientFilterUnsubscribeResult> {
        /// <summary>
        /// As with the subscribe serializer, the object initialisers replace the Failure defaults
        /// of the parameterless constructor with the values read.
        /// </summary>
        public ClientFilterUnsubscribeResultSerializer(
            ErrorReportSerializer errorReportSerializer)
            : base((result, number) => new ClientFilterUnsubscribeResult {
                    Result = result, NumberSelected = number
                },
                (result, errors) => new ClientFilterUnsubscribeResult {
                    Result = result, Errors = errors
                },
                errorReportSerializer) {
        }
    }

    /// <summary>
    /// Serializer for {@link CloseClientRequest}.
    /// </summary>
    internal class CloseClientRequestSerializer
        : AbstractSessionIdRequestSerializer<CloseClientRequest> {
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="sessionIdSerializer">
        /// {@link SessionIdSerializer} used for serializing the id of the session to
        /// be aborted.
        /// </param>
        public CloseClientRequestSerializer(SessionIdSerializer sessionIdSerializer)
            : base(sessionIdSerializer) {
        }

        /// <summary>
        /// There is no additional data to write for this serializer, so this method
        /// doesn't actually do anything.
        /// </summary>
        /// <param name="output">The stream to write the value to.</param>
        /// <param name="value">The {@link CloseClientRequest} to be serialized.
        /// </param>
        protected override void CompleteWrite(Stream output, CloseClientRequest value) {
        }

        /// <summary>
        /// Creates a new <see cref="CloseClientRequest"/>.
        /// </summary>
        /// <param name="input">
        /// The stream to read the value from.
        /// </param>
        /// <param name="sessionId">
        /// The session ID.
        /// </param>
        /// <returns>
        /// The CloseClientRequest.
        /// </returns>
        protected override CloseClientRequest CompleteRead(
            Stream input,
            IInternalSessionId sessionId) {
            // A close request carries only the session id, so nothing else is read.
            return new CloseClientRequest(sessionId);
        }
    }

    /// <summary>
    /// For sending subscription and unsubscription responses. Packages up the
    /// required status, conversation id, with message or error.
    /// </summary>
    internal sealed class FilterResponse : IRequest
    {
        /// <summary>
        /// The conversation Id.
        /// </summary>
        public ConversationId ConversationId { get; }

        /// <summary>
        /// The client's session identifier.
        /// </summary>
        public IInternalSessionId SessionId { get; }

        /// <summary>
        /// The messaging response.
        /// </summary>
        public MessagingResponse Response { get; }

        /// <summary>
        /// The error reason
        /// </summary>
        public ErrorReason ErrorReason { get; }

        /// <summary>
        /// Tells if the request message is an error.
        /// </summary>
        public bool IsError => ErrorReason != null;

        /// <summary>
        /// Constructs with message.
        /// </summary>
        /// <param name="conversationId">
        /// The conversation Id <see cref="ConversationId"/>.
        /// </param>
        /// <param name="sessionId">
        /// The internal session id <see cref="IInternalSessionId"/>.
        /// </param>
        /// <param name="response">
        /// The MessagingResponse.
        /// </param>
        public FilterResponse(
            ConversationId conversationId,
            IInternalSessionId sessionId,
            MessagingResponse response) {
            // Each constructor sets either Response or ErrorReason, never both; IsError and the
            // serializer depend on exactly one of them being set.
            ConversationId = conversationId ?? throw new ArgumentNullException(nameof(conversationId));
            SessionId = sessionId ?? throw new ArgumentNullException(nameof(sessionId));
            Response = response ?? throw new ArgumentNullException(nameof(response));
        }

        /// <summary>
        /// Constructs with error reason.
        /// </summary>
        /// <param name="conversationId">
        /// The conversation Id <see cref="ConversationId"/>.
        /// </param>
        /// <param name="sessionId">
        /// The internal session id <see cref="IInternalSessionId"/>.
        /// </param>
        /// <param name="errorReason">
        /// The error reason.
        /// </param>
        public FilterResponse(
            ConversationId conversationId,
            IInternalSessionId sessionId,
            ErrorReason errorReason) {
            ConversationId = conversationId ?? throw new ArgumentNullException(nameof(conversationId));
            SessionId = sessionId ?? throw new ArgumentNullException(nameof(sessionId));
            ErrorReason = errorReason ?? throw new ArgumentNullException(nameof(errorReason));
        }

        /// <inheritdoc/>
        public int GetSize() {
            return FilterResponseSerializer.GetSize(this);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current instance.
        /// </returns>
        public override int GetHashCode() {
            // Exactly one of Response and ErrorReason is set by the constructors, so whichever one
            // is present is hashed.
            return HashCode.Combine(
                ConversationId.GetHashCode(),
                SessionId.GetHashCode(),
                Response?.GetHashCode() ?? ErrorReason.GetHashCode());
        }

        /// <summary>
        /// States if the specified <paramref name="obj"/> is equal to the current instance
        /// </summary>
        /// <param name="obj">
        /// The instance to compare with the current instance.
        /// </param>
        /// <returns>
        /// True if the specified <paramref name="obj"/> is equal to the current instance; otherwise, false.
        /// </returns>
        public override bool Equals(object obj) {
            if (this == obj) {
                return true;
            }

            if (obj is FilterResponse other) {
                // When this holds a response, that response is compared; otherwise the error
                // reasons are compared.
                return ConversationId.Equals(other.ConversationId) &&
                    SessionId.Equals(other.SessionId) &&
                    (Response?.Equals(other.Response) ?? ErrorReason.Equals(other.ErrorReason));
            }

            return false;
        }


        /// <summary>
        /// Returns a string that represents the current instance options.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current object.
        /// </returns>
        public override string ToString() {
            return
                $"{nameof(FilterResponse)}[{ConversationId}, {SessionId}, {(object)Response ?? ErrorReason}]";
        }
    }

    /// <summary>
    /// Serializer for <see cref="FilterResponse"/>.
    /// </summary>
    internal sealed class FilterResponseSerializer
        : AbstractSerializer<FilterResponse>
    {
        private readonly Conversation.Conversation.ConversationIdSerializer
            conversationIdSerializer;

        private readonly SessionIdSerializer sessionIdSerializer;
        private readonly MessagingResponseSerializer messagingResponseSerializer;
        private readonly ErrorReasonSerializer errorReasonSerializer;

        public static int GetSize(FilterResponse value) {
            // The leading 1 counts the flag byte that picks between the error body and the
            // response body.
            var size = 1 //result size
                + Conversation.Conversation.ConversationIdSerializer.GetSize()
                + SessionIdSerializer.GetSize();

            // Only one of the two bodies is counted, matching Write, which sends either the error
            // reason or the response.
            if (value.IsError) {
                size += ErrorReasonSerializer.GetSize(value.ErrorReason);
            } else {
                size += MessagingResponseSerializer.GetSize(value.Response);
            }

            return size;
        }

        public FilterResponseSerializer(
            Conversation.Conversation.ConversationIdSerializer conversationIdSerializer,
            SessionIdSerializer sessionIdSerializer,
            MessagingResponseSerializer messagingResponseSerializer,
            ErrorReasonSerializer errorReasonSerializer) {
            this.conversationIdSerializer = conversationIdSerializer
                ?? throw new ArgumentNullException(nameof(conversationIdSerializer));
            this.sessionIdSerializer = sessionIdSerializer
                ?? throw new ArgumentNullException(nameof(sessionIdSerializer));
            this.messagingResponseSerializer = messagingResponseSerializer
                ?? throw new ArgumentNullException(nameof(messagingResponseSerializer));
            this.errorReasonSerializer = errorReasonSerializer
                ?? throw new ArgumentNullException(nameof(errorReasonSerializer));
        }

        /// <summary>
        /// The order is fixed: conversation id, session id, then a flag byte (1 for error, 0 for
        /// response) and the matching body; ReadUnchecked reads in the same order.
        /// </summary>
        public override void Write(Stream output, FilterResponse value) {
            conversationIdSerializer.Write(output, value.ConversationId);
            sessionIdSerializer.Write(output, value.SessionId);

            if (value.IsError) {
                EncodedDataCodec.WriteByte(output, 1);
                errorReasonSerializer.Write(output, value.ErrorReason);
            } else {
                EncodedDataCodec.WriteByte(output, 0);
                messagingResponseSerializer.Write(output, value.Response);
            }
        }

        protected override FilterResponse ReadUnchecked(Stream input) {
            var conversationId = conversationIdSerializer.Read(input);
            var sessionId = sessionIdSerializer.Read(input);
            var result = 0;

            // Stream failures here are turned into ArgumentException or IOException so that
            // callers see the usual serialization exception types.
            try {
                result = EncodedDataCodec.ReadByte(input);
            } catch (NotSupportedException e) {
                throw new ArgumentException("The input stream does not support reading.", e);
            } catch (ObjectDisposedException e) {
                throw new IOException("The input stream is closed.", e);
            }

            switch (result) {
                case 0:
                    // Read messaging response
                    var internalMessagingResponse = messagingResponseSerializer.Read(input);
                    return new FilterResponse(
                        conversationId,
                        sessionId,
                        internalMessagingResponse);
                case 1:
                    // Read error response
                    var errorReason = errorReasonSerializer.Read(input);
                    return new FilterResponse(
                        conversationId,
                        sessionId,
                        errorReason);
                // Only 0 and 1 are valid flags; anything else means the stream is out of step, so
                // the read stops here.
                default:
                    throw new InvalidDataException(
                        $"Unknown input stream result byte code: {result}");
            }
        }
    }

    /// <summary>
    /// An internal request class requesting a map of properties from the Server for
    /// the client with the given session ID.
    /// </summary>
    internal class GetSessionPropertiesRequest : AbstractSessionIdRequest
    {
        /// <summary>
        /// Get the collection of required properties. Required.
        /// </summary>
        /// <returns>
        /// the collection of required properties.
        /// </returns>
        public IReadOnlyCollection<string> RequiredProperties { get; private set; }

        /// <summary>
        /// Constructor for the GetSessionPropertiesRequest class.
        /// </summary>
        /// <param name="sessionId">
        /// The ID of the client whose properties are being retrieved.
        /// </param>
        /// <param name="requiredProperties">
        /// The properties that are being retrieved.
        /// </param>
        public GetSessionPropertiesRequest(
            IInternalSessionId sessionId,
            IEnumerable<string> requiredProperties) : base(sessionId) {
            // The properties are copied, so later changes to the caller's sequence do not reach
            // the request; a null sequence throws here.
            RequiredProperties = requiredProperties.ToList();
        }

        protected bool Equals(GetSessionPropertiesRequest other) {
            // The properties are compared in order, so the same names given in another order make
            // a different request.
            return base.Equals(other) &&
                    RequiredProperties != null &&
                    RequiredProperties.SequenceEqual(other.RequiredProperties);
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            // An exact type check, so a subclass instance never equals this type, even when the
            // session id and properties are the same.
            return obj.GetType() == typeof(GetSessionPropertiesRequest) &&
                Equals((GetSessionPropertiesRequest)obj);
        }

        public override int GetHashCode() {
            return HashCode.Combine(
                base.GetHashCode(),
                HashCode.GetValueHashCode(RequiredProperties));
        }

        protected override void AppendStringDetails(System.Text.StringBuilder result) {
            base.AppendStringDetails(result);
            result.AppendFormat(
                    ", {0}",
                    RequiredProperties.ToArray().ToElementString());
        }
    }

    /// <summary>
    /// Serializer for {@link GetSessionPropertiesRequest}.
    /// </summary>
    internal class GetSessionPropertiesRequestSerializer
        : AbstractSessionIdRequestSerializer<GetSessionPropertiesRequest> {
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="sessionIdSerializer">
        /// {@link SessionIdSerializer} used for serializing the target session's ID.
        /// </param>
        public GetSessionPropertiesRequestSerializer(
            SessionIdSerializer sessionIdSerializer) : base(sessionIdSerializer) {
        }

        protected override void CompleteWrite(Stream output,
                                                GetSessionPropertiesRequest value) {
            // The properties are written in the order stored, and CompleteRead rebuilds them in
            // that same order.
            WriteStrings(output, value.RequiredProperties.ToArray());
        }

        protected override GetSessionPropertiesRequest CompleteRead(Stream input,
                                                                    IInternalSessionId
                                                                        sessionId) {
            // The session id has already been read by the base serializer; what follows on the
            // stream is the string list.
            var requiredProperties
                = ReadStrings(input);

            return new GetSessionPropertiesRequest(
                sessionId,
                requiredProperties);
        }
    }

    /// <summary>
    /// An internal response class containing a map of properties for the Server that
    /// were obtained from the Server for the client whose ID was supplied in the
    /// request.
    /// </summary>
    internal class GetSessionPropertiesResult : IEquatable<GetSessionPropertiesResult>
    {
        /// <summary>
        /// A predefined GetSessionPropertiesResult that is returned when the client
        /// session does not exist.
        /// </summary>
        public static readonly GetSessionPropertiesResult NO_SUCH_SESSION =
            new GetSessionPropertiesResult(
                new Dictionary<string, string>());

        private readonly IReadOnlyDictionary<string, string> properties;

        /// <summary>
        /// Get the properties from this GetSessionPropertiesResult. Required.
        /// </summary>
        /// <exception cref="Client.Features.NoSuchSessionException">
        /// Thrown when trying to get the properties value of NO_SUCH_SESSION
        /// </exception>
        /// <returns>
        /// the properties from this GetSessionPropertiesResult.
        /// </returns>
        public IReadOnlyDictionary<string, string> Properties {
            get {
                // NO_SUCH_SESSION is told apart by reference, not by content; a result built by
                // CreateResult with an empty dictionary has the same content but returns its
                // properties without throwing.
                if (this == NO_SUCH_SESSION) {
                    throw new EvteNex.ClientInterface.Client.Features.NoSuchSessionException(
                        "The client session does not exist.");
                }

                return properties;
            }
        }

        /// <summary>
        /// Private so that instances come only from CreateResult or the NO_SUCH_SESSION field.
        /// </summary>
        private GetSessionPropertiesResult(IReadOnlyDictionary<string, string> properties) {
            this.properties = properties;
        }

        public static GetSessionPropertiesResult CreateResult(
            Dictionary<string, string> properties) {
            return new GetSessionPropertiesResult(properties);
        }

        public bool Equals(GetSessionPropertiesResult other) {
            // This overload skips the sentinel and null checks of Equals(object), so a null
            // argument throws here rather than returning false.
            return properties.Count == other.properties.Count
                   && !properties.Except(other.properties).Any();
        }

        public override bool Equals(object obj) {
            if (this == obj) {
                return true;
            }

            if (obj == null || GetType() != obj.GetType()) {
                return false;
            }

            if (!(obj is GetSessionPropertiesResult result)) {
                return false;
            }

            // The sentinel must equal only itself, so an empty result read off the wire never
            // compares equal to NO_SUCH_SESSION even though both hold no properties.
            if (this == NO_SUCH_SESSION) {
                return result == NO_SUCH_SESSION;
            }

            if (result == NO_SUCH_SESSION) {
                return false;
            }

            // Same size and no pair of this dictionary missing from the other means the two hold
            // the same key/value pairs; the size check is needed because Except alone would accept
            // a larger other dictionary.
            return properties.Count == result.properties.Count
                   && !properties.Except(result.properties).Any();
        }

        public override int GetHashCode() {
            // The hash is built from the key/value pairs, matching the content-based equality
            // below.
            return HashCode.GetKeyValueHashCode(properties);
        }

        public override string ToString() {
            // The comparison goes through Equals, which matches the sentinel by reference only, so
            // an empty result still prints as its (empty) element list rather than "No Session".
            return Equals(NO_SUCH_SESSION)
                ? "No Session"
                : properties.ToArray().ToElementString();
        }
    }
}
