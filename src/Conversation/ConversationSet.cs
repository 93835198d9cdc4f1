using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NLog;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.Conversation
{
    /// <summary>
    /// Contains a set of active conversations. Each conversation in this set can
    /// be thought of as an active request to the server.
    /// 
    /// Client conversation identifiers and response handlers may be registered.
    /// Then when the client receives a response for the conversation, we
    /// use the appropriate response handler to take action.
    /// </summary>
    internal sealed class ConversationSet : IConversationSet
    {
        private readonly ConcurrentDictionary<ConversationId, Conversation> conversations = 
            new ConcurrentDictionary<ConversationId, Conversation>();

        private readonly ConversationIdGenerator idGenerator;

        private Exception discardReason;

        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This is an entire class wrapped around an enum to allow pseudo-static fields 
        /// to be set.
        /// </summary>
        internal sealed class ConversationState
        {
            /// <summary>
            /// The shared static states carry no thread. SwitchState swaps them for a copy bound to
            /// the calling thread before storing them.
            /// </summary>
            public static readonly ConversationState IDLE_THREADLESS = 
                new ConversationState(State.Idle, null);

            public static readonly ConversationState CLOSED_THREADLESS = 
                new ConversationState(State.Closed, null);

            private readonly State state;

            public static ConversationState CreateResponding()
            {
                return new ConversationState(State.Responding, Thread.CurrentThread);
            }

            public static ConversationState CreateIdle()
            {
                return new ConversationState(State.Idle, Thread.CurrentThread);
            }

            public static ConversationState CreateClosed()
            {
                return new ConversationState(State.Closed, Thread.CurrentThread);
            }

            public Thread Thread { get; }

            public bool IsIdle => state == State.Idle;

            public bool IsClosed => state == State.Closed;

            public bool IsResponding => state == State.Responding;

            private ConversationState(State state, Thread thread)
            {
                Thread = thread;
                this.state = state;
            }

            private enum State
            {
                Idle,
                Responding,
                Closed
            }
        }

        /// <summary>
        /// Enumeration that describes the result of running 
        /// <see cref="Conversation.Respond"/> on a <see cref="Conversation"/>.
        /// </summary>
        internal enum ConversationResult
        {
            /// <summary>
            /// The conversation has already been responded to, or has been discarded.
            /// </summary>
            AlreadyFinished,

            /// <summary>
            /// The response handler has signaled that this is not the last response.
            /// </summary>
            HandeledAndActive,

            /// <summary>
            /// The response handler has finished and the conversation should not be
            /// considered active.
            /// </summary>
            HandeledAndFinished
        }

        /// <summary>
        /// Tracks one exchange. State moves Idle to Responding and back, or to Closed. Closed is
        /// final, and the discard notification fires at most once, because only a transition away
        /// from a non-closed state sends it.
        /// </summary>
        internal sealed class Conversation
        {
            private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

            private IResponseHandler responseHandler;

            private ConversationState state = ConversationState.IDLE_THREADLESS;

            private Exception pendingDiscard;

            public Conversation(IResponseHandler responseHandler)
            {
                this.responseHandler = responseHandler;
            }

            public void Open(ConversationId cid)
            {
                responseHandler.OnOpen(cid);
            }

            public ConversationResult Respond(ConversationId cid, object response)
            {
                // Takes ownership for this thread. If another thread is responding, SwitchState
                // spins until that thread releases the state.
                ConversationState prevState = SwitchState(ConversationState.CreateResponding());
                if (prevState.IsClosed)
                {
                    return ConversationResult.AlreadyFinished;
                }
                ResponseResult result;
                result = responseHandler.OnResponse(cid, response);
                // The handler itself may have closed the conversation, for example through a
                // discard from another thread after it returned. In that case the previous state
                // must not be restored.
                if (state.IsClosed)
                {
                    return ConversationResult.HandeledAndFinished;
                }
                if (result == ResponseResult.Done)
                {
                    // The handler reported Done, so close the conversation. Further responses then
                    // return AlreadyFinished.
                    Interlocked.Exchange(ref state, ConversationState.CLOSED_THREADLESS);
                    return ConversationResult.HandeledAndFinished;
                }
                // Only the outermost Respond, the one entered from Idle, runs the delayed discard,
                // so a nested Respond on the same thread does not fire it early.
                if (prevState.IsIdle && pendingDiscard != null)
                {
                    // if a discard was issued when this conversation was already engaged in running a response handler
                    // the discard was delayed, such that it can be executed after the response handler has returned
                    // see below
                    ConversationState localState = Interlocked.Exchange(ref state, ConversationState.CLOSED_THREADLESS);
                    if (!localState.IsClosed)
                    {
                        NotifyDiscard(cid, pendingDiscard);
                    }
                    return ConversationResult.HandeledAndFinished;
                }
                // Restore the state held before this call, so a nested call leaves the outer
                // Responding state in place.
                Interlocked.Exchange(ref state, prevState);
                return ConversationResult.HandeledAndActive;
            }

            public void Discard(ConversationId cid, Exception reason)
            {
                ConversationState localState = state;
                // A discard raised on the responding thread, inside its own handler, is stored and
                // not sent. Sending it now would let OnDiscard run in the middle of OnResponse.
                if (localState.IsResponding && localState.Thread == Thread.CurrentThread)
                {
                    // delay invocation until the response handler has returned
                    pendingDiscard = reason;
                    return;
                }
                // From any other thread this waits for an active response to finish, then closes.
                ConversationState lastState = SwitchState(ConversationState.CreateClosed());
                if (!lastState.IsClosed)
                {
                    NotifyDiscard(cid, reason);
                }
            }

            /// <summary>
            /// Sets the conversation to a new state, with the following conditions:
            /// If last state was closed, we don't change to state to newState since
            /// it will remain closed.
            /// If newState is CLOSED_THREADLESS, change state to CreateClosed() since
            /// this has a thread attached.
            /// If newState is IDLE_THREADLESS, change state to CreateIdle() since
            /// this has a thread attached.
            /// </summary>
            /// <param name="newState">The state to change to.</param>
            /// <returns>The State change happened from.</returns>
            public ConversationState SwitchState(ConversationState newState)
            {
                // Spins rather than blocks, because the state is held only for the length of one
                // handler call.
                SpinWait sw = new SpinWait();
                Thread currentThread = Thread.CurrentThread;
                // we cannot assign thread-attaching states to static fields, so we attach states here
                if (newState == ConversationState.CLOSED_THREADLESS)
                {
                    newState = ConversationState.CreateClosed();
                }
                else if (newState == ConversationState.IDLE_THREADLESS)
                {
                    newState = ConversationState.CreateIdle();
                }

                // we try to change the state until we either succeed or find the state closed.
                // the change can only be made from an idle state or from a state
                // owned by the current thread
                while (true)
                {
                    ConversationState localState = state;
                    if (localState.IsClosed)
                    {
                        return localState;
                    }
                    // The state can be taken over when it is idle or owned by this thread. A state
                    // owned by another thread that is responding must be waited out.
                    if (localState.IsIdle || localState.Thread == currentThread)
                    {
                        // If the compare fails, another thread changed the state in between, so
                        // loop and read it again.
                        ConversationState lastState = Interlocked.CompareExchange(ref state, newState, localState);
                        if (lastState == localState)
                        {
                            return lastState;
                        }
                    }
                    sw.SpinOnce();
                }
            }

            private void NotifyDiscard(ConversationId cid, Exception reason)
            {
                try
                {
                    responseHandler?.OnDiscard(cid, reason);
                }
                // we have to handle all exceptions here, since the application code may throw
                // anything, and we need to deregister the conversation
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (Exception ex) when (!ex.IsFatal())
                {
                    LOG.Error(ex, "Application handler threw an exception. [cid={0}]. {1}", cid, ex.Message);
                }
                finally
                {
                    // Dropping the handler makes later notifications do nothing and releases the
                    // application's handler object.
                    responseHandler = null;
                }
            }
        }

        /// <summary>
        /// Constructs a new conversation set with the specified ID generator.
        /// </summary>
        /// <param name="idGenerator">The <see cref="ConversationIdGenerator"/> to use when creating
        /// new identifiers.</param>
        public ConversationSet(ConversationIdGenerator idGenerator)
        {
            this.idGenerator = idGenerator;
        }

        /// <summary>
        /// Returns the number of conversations that are currently active in this conversation set.
        /// </summary>
        public int Size => conversations.Skip(0).Count();

        public ConcurrentDictionary<ConversationId, Conversation> Conversations => conversations;

        public ConversationIdGenerator IdGenerator => idGenerator;

        public Exception DiscardReason => discardReason;


        /// <summary>
        /// Compares two conversations for equality. They are considered equal if they contain
        /// exactly the same active conversations (and hence also have the same size) and if
        /// they share the same ConversationIdGenerator.
        /// </summary>
        /// <param name="obj">The object to compare to this ConversationSet to</param>
        /// <returns>true if equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // check if exact same class
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            ConversationSet cs = (ConversationSet)obj;
            // This compares entries in enumeration order, and the dictionary guarantees no such
            // order, so equal contents can still compare unequal.
            return conversations.SequenceEqual(
                cs.conversations,
                null) &&
                idGenerator == cs.IdGenerator &&
                Size == cs.Size;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                idGenerator.GetHashCode(),
                Size.GetHashCode(),
                HashCode.GetKeyValueHashCode(conversations));
        }

        /// <summary>
        /// Registers a new conversation.
        /// </summary>
        /// <param name="responseHandler">A response interface that is used to take application
        /// actions depending on the decoded response class.</param>
        /// <returns>A conversation identifer to embed in the outgoing message, guaranteed to be
        /// unique for this client session.</returns>
        /// <exception cref="ConversationIdsExhaustedException"> When no further conversation IDs are available</exception>
        public ConversationId NewConversation(IResponseHandler responseHandler)
        {
            // Throws ConversationIdsExhaustedException before anything is registered.
            ConversationId cid = idGenerator.Create();
            Conversation conversation = new Conversation(responseHandler);
            // Register before Open, so a reply that arrives while the handler is still opening can
            // find the conversation.
            conversations.TryAdd(cid, conversation);
            try
            {
                conversation.Open(cid);
            }
            catch (Exception e)
            {
                // A failure in OnOpen removes and closes the conversation before the exception
                // reaches the caller.
                HandleException(e, cid, conversation);
                throw;
            }
            // in case discardAll() was invoked prior to adding the conversation, call discard right away
            Exception reason = discardReason;
            if (reason != null)
            {
                Discard(cid, reason);
            }
            return cid;
        }

        /// <summary>
        /// Responds to an active conversation.
        /// </summary>
        /// <param name="cid">The conversation to be activated.</param>
        /// <param name="response">The response to give to the response handler.</param>
        /// <exception cref="NoSuchConversationException"> when no conversation exists for given identifier</exception>
        public void Respond(ConversationId cid, object response)
        {
            // An unknown id means the conversation was never registered, has finished, or was
            // discarded.
            if (!conversations.TryGetValue(cid, out Conversation conversation))
            {
                LOG.Debug("No conversation for cid={0} response={1}", cid, response);
                throw new NoSuchConversationException(cid);
            }
            ConversationResult result;
            try
            {
                result = conversation.Respond(cid, response);
            }
            catch (Exception e)
            {
                HandleException(e, cid, conversation);
                throw;
            }
            // AlreadyFinished means the conversation was closed, for example by a racing discard,
            // before this response was handled. It is reported to the caller as unknown.
            switch (result)
            {
                case ConversationResult.AlreadyFinished:
                    throw new NoSuchConversationException(cid);

                case ConversationResult.HandeledAndFinished:
                    // The conversation is finished, so drop it. Later responses for this id then
                    // fail at lookup.
                    conversations.TryRemove(cid, out conversation);
                    break;

                case ConversationResult.HandeledAndActive:
                    break;
            }
        }

        /// <summary>
        /// If a conversation exists for the specified response, process it, otherwise
        /// do nothing.
        /// </summary>
        /// <param name="cid">The conversation to be activated.</param>
        /// <param name="response">The response to give to the response handler.</param>
        public void RespondIfPresent(ConversationId cid, object response) 
        {
            Conversation conversation = null;
            if (!conversations.TryGetValue(cid, out conversation))
            {
                LOG.Debug("No conversation for cid={0} response={1}", cid, response);
                return;
            }
            ConversationResult result;
            try
            {
                result = conversation.Respond(cid, response);
            }
            catch (Exception e)
            {
                HandleException(e, cid, conversation);
                throw;
            }
            switch (result)
            {
                case ConversationResult.HandeledAndFinished:
                    conversations.TryRemove(cid, out conversation);
                    break;
            }
        }

        /// <summary>
        /// Discards a particular conversation in the set, if it exists.
        /// </summary>
        /// <param name="cid">The conversation to remove.</param>
        /// <param name="reason">The reason for removing the given conversation.</param>
        public void Discard(ConversationId cid, Exception reason)
        {
            // remove conversation from collection to prevent further incoming responses
            if (conversations.TryRemove(cid, out Conversation conversation))
            {
                conversation.Discard(cid, reason);
            }
        }

        /// <summary>
        /// Discards each conversation, calling
        /// <see cref="IResponseHandler.OnDiscard(ConversationId, Exception)"/> for
        /// each.
        /// </summary>
        /// <param name="reason">The reason for abandoning this conversation.</param>
        public void DiscardAll(Exception reason)
        {
            if (reason == null)
            {
                throw new ArgumentNullException("reason");
            }
            // Sets the reason once. Only the first caller walks the set, and NewConversation reads
            // the reason afterwards to discard any conversation that joins late.
            if (Interlocked.CompareExchange(ref discardReason, reason, null) != null)
            {
                // another invocation of this method already ran
                return;
            }
            // A snapshot is taken because Discard can wait on a responding thread while other
            // threads keep changing the dictionary.
            foreach (KeyValuePair<ConversationId, Conversation> cv in conversations.ToArray())
            {
                Discard(cv.Key, reason);
            }
            foreach (ConversationId cid in conversations.Keys)
            {
                Discard(cid, reason);
            }
        }

        /// <summary>
        /// Logs an exception caught in the application's response handler and
        /// closes and removes the conversation.
        /// </summary>
        /// <param name="exception">The exception that was caught</param>
        /// <param name="cid">ID of the conversation that handler was registered to</param>
        /// <param name="conversation">Conversation that threw the exception</param>
        private void HandleException(Exception exception, ConversationId cid, Conversation conversation)
        {
            LOG.Debug(exception, "Application handler threw an exception. [cid={0}]. {1}.", cid, exception.Message);
            // Closing before removal means a racing Respond returns AlreadyFinished, and no later
            // Discard sends a notification.
            conversation.SwitchState(ConversationState.CreateClosed());
            conversations.TryRemove(cid, out conversation);
        }
    }
}
