using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{   
    /// <summary>
    /// A callback interface with context to be implemented by classes wishing
    /// to receive messages which arrive on paths.
    /// </summary>
    /// <typeparam name="TResponse"> The response type expected.</typeparam>
    public interface IFilteredRequestCallback<TResponse> : EvteNex.ClientInterface.Client.Callbacks.IStream, EvteNex.ClientInterface.Client.Callbacks.ICallback
    {
        /// <summary>
        /// Called when a response is received from a session
        /// </summary>
        /// <param name="sessionId">The ID of the session sending the response.</param>
        /// <param name="response">The response.</param>
        void OnResponse(ISessionId sessionId, TResponse response);
     
        /// <summary>
        /// The following conditions can cause the OnResponseError to be invoked :-
        ///   receiving deserialization error
        ///   receiving client side error message
        ///   timeout
        /// </summary>
        /// <param name="sessionId"> Indicates the session id</param>
        /// <param name="exception"> The exception.</param>
        void OnResponseError(ISessionId sessionId, Exception exception);
    }

    /// <summary>
    /// A handler interface to be implemented by interfaces wishing to receive messages sent to 
    /// a topic path. This is the callback object with which a message receiver is registered.
    /// Receiving messages is always performed through an object implementing this callback.
    /// </summary>
    /// <seealso cref="IMessageReceiverControl"/>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public interface IMessageHandler : ITopicTreeHandler
    {
        /// <summary>
        /// Called when a message is received for the given topic path.
        /// </summary>
        /// <param name="topicPath">The topic path to which the message was sent.</param>
        /// <param name="content">The content of the message.</param>
        /// <param name="context">Context information for the message sender.</param>
        /// <param name="sessionId">The ID of the session sending the message.</param>
        void OnMessage(ISessionId sessionId, string topicPath, IContent content, IReceiveContext context);
    }

    /// <summary>
    /// A callback interface with context to be implemented by classes wishing
    /// to receive messages which have been sent to a filter.
    /// </summary>
    /// <seealso cref="IFilteredMessagingControl"/>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public interface ISendToFilterCallback : EvteNex.ClientInterface.Client.Callbacks.ICallback
    {
        /// <summary>
        /// Called when the topics which match the filter have been determined.
        /// This method does not indicate whether those topics have
        /// actually received the message.
        /// </summary>
        /// <param name="numberSent">The approximate number of topics to which the message has been sent.</param>
        void OnComplete(int numberSent);

        /// <summary>
        /// Called when the filter was rejected. Errors may include syntax errors
        /// for the filter.
        /// </summary>
        /// <param name="errors">The errors associated with the filter.</param>
        void OnRejected(ICollection<IErrorReport> errors);
    }

    /// <summary>
    /// A callback interface with context to be implemented by classes wishing
    /// to receive messages which have been sent to a filter.
    /// </summary>
    /// <typeparam name="TC">The type of context provided.</typeparam>
    /// <seealso cref="IFilteredMessagingControl"/>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public interface ISendToFilterContextCallback<in TC> : EvteNex.ClientInterface.Client.Callbacks.IContextCallback<TC>
    {
        /// <summary>
        /// Called when the topics which match the filter have been determined.
        /// This method does not indicate whether those topics have
        /// actually received the message.
        /// </summary>
        /// <param name="context">The context of the send-to-filter.</param>
        /// <param name="numberSent">The approximate number of topics to which the message has been sent.</param>
        void OnComplete(TC context, int numberSent);

        /// <summary>
        /// Called when the filter was rejected. Errors may include syntax errors
        /// for the filter.
        /// </summary>
        /// <param name="context">The context of the send-to-filter.</param>
        /// <param name="errors">The errors associated with the filter.</param>
        void OnRejected(TC context, ICollection<IErrorReport> errors);
    }

    /// <summary>
    /// A handler interface to be implemented by interfaces wishing to receive notification about
    /// to a topic path. This is the callback object with which a event listener is registered.
    /// Receiving event notification is always performed through an object implementing this interface.
    /// </summary>
    /// <seealso cref="ITopicEventControl"/>
    [Obsolete("The main use case for this interface is the removal of unused topics, now much better satisfied by the TopicSpecificationProperty.Removal property. This interface will be removed in a future release.")]
    public interface ITopicControlTopicEventListener : EvteNex.ClientInterface.Client.Callbacks.ITopicTreeHandler
    {
        /// <summary>
        /// Indicates to the recipient that the topic has subscribers.
        /// </summary>
        /// <param name="topicPath">The path of the topic.</param>
        void OnHasSubscribers(string topicPath);

        /// <summary>Indicates to the recipient that the topic does not have subscribers.</summary>
        /// <param name="topicPath">The path of the topic.</param>
        void OnNoSubscribers(string topicPath);
    }

    /// <summary>
    /// A handler to retrieve topic details.
    /// </summary>
    /// <seealso cref="ITopicControl"/>
    /// <typeparam name="TC">The context type.</typeparam>
    public interface ITopicDetailsHandler<in TC> : IContextCallback<TC>
    {
        /// <summary>
        /// On topic details for the named topic path.
        /// </summary>
        /// <param name="topic">The topic name to which the details pertain.</param>
        /// <param name="context">The context..</param>
        /// <param name="details">The topic details.</param>
        void OnTopicDetails(string topic, TC context, ITopicDetails details);

        /// <summary>
        /// Indicates that the topic is not known to the server.
        /// </summary>
        /// <param name="topic">The topic name to which the details pertain.</param>
        /// <param name="context">The context.</param>
        void OnTopicUnknown(string topic, TC context);
    }

    /// <summary>
    /// A stream to be implemented by classes wishing to receive notification about
    /// whether a topic has subscribers.
    /// </summary>
    [Obsolete("The main use case for this interface is the removal of unused topics, now much better satisfied by the TopicSpecificationProperty.Removal property. This interface will be removed in a future release.")]
    public interface ITopicEventStream : EvteNex.ClientInterface.Client.Callbacks.IStream, EvteNex.ClientInterface.Client.Callbacks.ICallback
    {
        /// <summary>
        /// Indicates to the recipient that the topic has subscribers.
        /// </summary>
        /// <param name="topicPath">The path of the topic.</param>
        void OnHasSubscribers(string topicPath);

        /// <summary>Indicates to the recipient that the topic does not have subscribers.</summary>
        /// <param name="topicPath">The path of the topic.</param>
        void OnNoSubscribers(string topicPath);
    }

    /// <summary>
    /// A callback with context to inform the recipient of the outcome of a topic update.
    /// </summary>
    /// <typeparam name="TC">The type of context provided.</typeparam>
    public interface ITopicUpdateContextCallback<in TC>
    {
        /// <summary>
        /// Called when the update has succeeded.
        /// </summary>
        /// <param name="topicPath">The path of the updated topic.</param>
        /// <param name="context">Context for the update.</param>
        void OnSuccess(string topicPath, TC context);

        /// <summary>
        /// Called when the update has failed.
        /// </summary>
        /// <param name="topicPath">The path of the topic.</param>
        /// <param name="error">The details of the error.</param>
        /// <param name="context">Context for the update.</param>
        void OnError(string topicPath, TopicSourceErrorDetails error, TC context);
    }

    /// <summary>
    /// A callback interface to be implemented by classes wishing to receive topic updates from the server. An
    /// instance of this interface is registered for a specified topic via an instance implementing <see
    /// cref="ITopicUpdateControl"/> when it becomes possible to provide updates for a topic, i.e. the client is
    /// 'willing' to provide updates for that topic.
    /// </summary>
    /// <remarks>
    /// Despite the chatty-sounding method name of the interface, it reflects the semantic of the underlying
    /// protocol-level requests sent to the server when it changes from being non-willing to willing to provide
    /// updates for a topic.
    /// </remarks>
    /// <seealso cref="ITopicUpdateControl"/>
    [Obsolete("ITopicUpdateControl has been replaced by the ITopicUpdate and will be removed in a future release.")]
    public interface ITopicUpdateSource : EvteNex.ClientInterface.Client.Callbacks.ITopicTreeHandler
    {
        /// <summary>
        /// Invoked by the server when it wishes to become active making it willing to send updates for a
        /// given topic path.
        /// </summary>
        /// <remarks>
        /// Despite the chatty-sounding method name of the interface, it reflects the semantic of the underlying
        /// protocol-level requests sent to the server when it changes from being non-willing to willing to provide
        /// updates for a topic.
        /// </remarks>
        /// <param name="topicPath">The path of the topic.</param>
        /// <param name="updater">The updater instance used to send updates for this topic.</param>
        /// <seealso cref="ITopicUpdater"/>
        void OnActive(string topicPath, ITopicUpdater updater);

        /// <summary>
        /// Invoked by the server when it wishes to cease providing updates for the given topic path.
        /// </summary>
        /// <remarks>
        /// Despite the chatty-sounding method name of the interface, it reflects the semantic of the underlying
        /// protocol-level requests sent to the server when it changes from being non-willing to willing to provide
        /// updates for a topic.
        /// </remarks>
        /// <param name="topicPath">The path of the topic.</param>
        void OnStandby(string topicPath);
    }

    /// <summary>
    /// A convenience to send Delta notifications and full value notifications.
    /// Additionally, it provides methods to remove the cached Value. The cached Value
    /// is the master copy of the value which is always kept on the server.
    /// </summary>
    /// <seealso cref="ITopicUpdateControl.RegisterUpdateSource(string, ITopicUpdateSource)"/>
    /// <seealso cref="ITopicUpdateControl.Updater"/>
    /// <seealso cref="EvteNex.ClientInterface.Client.Features.TopicType.SINGLE_VALUE"/>
    /// <seealso cref="EvteNex.ClientInterface.Client.Features.TopicType.RECORD"/>
    /// <seealso cref="ITopicUpdateSource"/>
    [Obsolete("ITopicUpdateControl has been replaced by the ITopicUpdate and will be removed in a future release.")]
    public interface ITopicUpdater
    {
        /// <typeparam name="TValue">The type of value for which the updater supports updates.</typeparam>
        /// <returns> The updater instance corresponding to the given type.</returns>
        /// <exception cref="ArgumentException">If the type <typeparamref name="TValue"/> is not supported 
        /// or if it is not possible to update a topic path with <typeparamref name="TValue"/> given the
        /// claimed type of the topic path.
        /// </exception>
        IValueUpdater<TValue> ValueUpdater<TValue>();

        /// <summary>
        /// Update a topic path with new binary data. The update may represent a full
        /// update to the topic or a delta update. The meaning of the content is determined
        /// by the type of the topic.
        /// </summary>
        /// <param name="topicPath">The path of the topic to update.</param>
        /// <param name="data">The data to apply as an update or delta.</param>
        /// <param name="callback">The callback to invoke when the update has been processed.</param>
        void Update(string topicPath, IBytes data, ITopicUpdaterUpdateCallback callback);

        /// <summary>
        /// Update a topic path with new binary data. The update may represent a full
        /// update to the topic or a delta update. The meaning of the content is determined
        /// by the type of the topic.
        /// </summary>
        /// <typeparam name="TContext">The type of context provided.</typeparam>
        /// <param name="topicPath">The path of the topic to update.</param>
        /// <param name="data">The data to apply as an update or delta..</param>
        /// <param name="context">The context to give to the callback.</param>
        /// <param name="callback">The callback to invoke when the update has been processed.</param>
        void Update<TContext>(string topicPath, IBytes data, TContext context, ITopicUpdaterUpdateContextCallback<TContext> callback);

        /// <summary>
        /// Update a string topic, either as a full update or as a delta depending on the
        /// initial value supplied.
        /// </summary>
        /// <param name="topicPath">The path of the topic to update.</param>
        /// <param name="data">The data to apply as an update or delta.</param>
        /// <param name="callback">The callback to invoke when the update has been processed.</param>
        [Obsolete("This is only useful with TopicType.SINGLE_VALUE topics which are removed. This will be removed in a future release.")]
        void Update(string topicPath, string data, ITopicUpdaterUpdateCallback callback);

        /// <summary>
        /// Update a string topic, either as a full update or as a delta depending on the
        /// initial value supplied.
        /// </summary>
        /// <typeparam name="TContext">The type of context provided.</typeparam>
        /// <param name="topicPath">The path of the topic to update.</param>
        /// <param name="data">The data to apply as an update or delta.</param>
        /// <param name="context">The context to give to the callback.</param>
        /// <param name="callback">The callback to invoke when the update has been processed.</param>
        [Obsolete("This is only useful with TopicType.SINGLE_VALUE topics which are removed. This will be removed in a future release.")]
        void Update<TContext>(string topicPath, string data, TContext context, ITopicUpdaterUpdateContextCallback<TContext> callback);
    }

    /// <summary>
    /// A generic callback to inform the recipient that a topic update has
    /// succeeded.
    /// </summary>
    /// <seealso cref="ITopicUpdater"/>
    /// <seealso cref="IValueDestination.Update(string, object, ITopicUpdaterUpdateCallback)"/>
    /// <seealso cref="IStructuredContentSource.Update(string, object, ITopicUpdaterUpdateCallback)"/>
    [Obsolete("ITopicUpdateControl has been replaced by the ITopicUpdate and will be removed in a future release.")]
    public interface ITopicUpdaterUpdateCallback : EvteNex.ClientInterface.Client.Callbacks.ICallback
    {
        /// <summary>
        /// Called when the update has succeeded.
        /// </summary>
        void OnSuccess();
    }

    /// <summary>
    /// A generic callback with context to inform the recipient that a topic update has
    /// succeeded.
    /// </summary>
    /// <typeparam name="TContext">The type of context provided.</typeparam>
    /// <seealso cref="ITopicUpdater"/>
    /// <seealso cref="IValueDestination.Update(string, object, ITopicUpdaterUpdateCallback)"/>
    /// <seealso cref="IStructuredContentSource.Update(string, object, ITopicUpdaterUpdateCallback)"/>
    [Obsolete("ITopicUpdateControl has been replaced by the ITopicUpdate and will be removed in a future release.")]
    public interface ITopicUpdaterUpdateContextCallback<in TContext> : EvteNex.ClientInterface.Client.Callbacks.IContextCallback<TContext>
    {
        /// <summary>
        /// Called when the update has succeeded.
        /// </summary>
        /// <param name="context">Context for the update.</param>
        void OnSuccess(TContext context);
    }

    /// <summary>
    /// Interface is a facility to accept update requests and sequence them appropriately. Applications
    /// use the <see cref="ITopicUpdater"/> interface.  
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal interface IUpdateSourceDispatcher
    {
        /// <param name="cid">The conversation id.</param>
        /// <param name="topic">The topic path.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="context">The invocation context.</param>
        /// <param name="callback">The callback for the set request.</param>
        void Set<TContext>(ConversationId cid, string topic, IInternalBytes value, TContext context, ITopicUpdaterUpdateContextCallback<TContext> callback);

        /// <param name="cid">The conversation id.</param>
        /// <param name="topic">The topic path.</param>
        /// <param name="delta">The delta to apply.</param>
        /// <param name="context">The invocation context.</param>
        /// <param name="callback">The callback for the delta update request.</param>
        void DeltaUpdate<TContext>(ConversationId cid, string topic, IInternalBytes delta, TContext context, ITopicUpdaterUpdateContextCallback<TContext> callback);
    }

    /// <summary>
    /// A convenience that allows a value of a given type to be updated.
    /// </summary>
    /// <See cref="ITopicUpdater"/> 
    /// <typeparam name="TValue"> The type of value.</typeparam> 
    [Obsolete("ITopicUpdateControl has been replaced by the ITopicUpdate and will be removed in a future release.")]
    public interface IValueUpdater<TValue>
    {
        /// <param name="topicPath">The path of the topic to update.</param>
        /// <param name="value">The value to use as an update or delta.</param>
        /// <param name="callback">The callback to invoke when the update has been processed.</param>
        void Update(string topicPath, TValue value, ITopicUpdaterUpdateCallback callback);

        /// <typeparam name="TContext">The type of context provided.</typeparam>
        /// <param name="topicPath">The path of the topic to update.</param>
        /// <param name="value">The value to apply as an update or delta.</param>
        /// <param name="context">The context to give to the callback.</param>
        /// <param name="callback">The callback to invoke when the update has been processed.</param>
        void Update<TContext>(string topicPath, TValue value, TContext context, ITopicUpdaterUpdateContextCallback<TContext> callback);

        /// <summary>
        /// Return the Value cached for a topic, as per <seealso cref="ITopicUpdateValueCache"/>. Note that
        /// this returns null for a non-cached value topic.
        /// This is not particularly useful as a means to find out whether a topic is a value-cached topic or not,
        /// but is the only way to access the current topic value cached in the client. For this reason,
        /// it returns null as well as for an unrecorded value topic.
        /// </summary>
        /// <param name="topicPath">The topic for which to return the cached Value.</param>
        /// <returns>The cached Value.</returns>
        TValue GetCachedValue(string topicPath);

        /// <summary>
        /// Remove cached values for the topics specified. The selector
        /// applies only to deltas which have been sent for value based
        /// topics.
        /// </summary>
        /// <param name="topics">The topics for which to remove cached values.</param>
        void RemoveCachedValues(string topics);

        /// <summary>
        /// Remove cached values for the topics specified. The selector
        /// applies only to deltas which have been sent for value based
        /// topics.
        /// </summary>
        /// <param name="topics">The topics for which to remove cached values.</param>
        void RemoveCachedValues(ITopicSelector topics);
    }

    /// <summary>
    /// Indicates the types of events which may be recorded for topics.
    /// </summary>
    internal enum TopicEventType : byte
    {
        /// <summary>
        /// The topic had no subscribers.
        /// </summary>
        NO_SUBSCRIBERS = 0,

        /// <summary>
        /// The topic had subscribers.
        /// </summary>
        HAS_SUBSCRIBERS = 1
    }
}
