using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Types;
using System.Collections.ObjectModel;
using EvteNex.ClientInterface.Utils;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// This class implements the API <see cref="IReceiveContext"/> and is the implementation that
    /// is given to all callbacks where the context is a message received by the stream.
    /// </summary>
    /// <seealso cref="IValueStream.OnValue(string, IValueContext, ITopicSpecification, IContent, IReceiveContext)"/>
    /// <seealso cref="IMessageStream.OnMessageReceived(string, IContent, IReceiveContext)"/>
    /// <seealso cref="IFetchStream.OnFetchReply(string, IReceiveContext, IFetchReply, IContent)"/> 
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class ReceiveContext : IReceiveContext
    {
        /// <summary>
        /// Gets the list of user defined and system message headers provided with the message by the sending client. 
        /// System headers provide meta data that is set by the sending client itself. System header names are reserved
        /// to prevent clashes with user defined headers.
        /// </summary>
        /// <value>
        /// Contains headers set by the sending client as key value pairs of text. If no headers are provided with
        /// the message then an empty list will be given.
        /// </value>
        /// <seealso cref="EvteNex.ClientInterface.Client.Session.IClientSession.SendMessageSendOptionsBuilder" />
        public ReadOnlyCollection<string> HeadersList { get; private set; }

        /// <summary>
        /// Gets the map of session properties set from the sending client. Each key-value property pair contains a 
        /// session property that is or does not have a corresponding fetch registration or messaging feature registration.
        /// If a client has not set any session properties, then this is an empty but non-null map.
        /// </summary>
        /// <value>
        /// Contains session properties set by the sending client as key value pairs of text. If no session properties 
        /// are present in the map then an empty map will be given.
        /// </value> 
        /// <seealso cref="EvteNex.ClientInterface.Client.Session.IClientSession.SendMessageSendOptionsBuilder" />
        public Dictionary<string, string> SessionProperties { get; private set; }

        /// <summary>
        /// Create an instance of this class with no session properties.
        /// </summary>
        /// <param name="headers">
        /// Containing headers set by the sending client as key value pairs of text. 
        /// If this list is empty then an immutable empty list is set in the <see cref="HeadersList"/> field.
        /// This is never <code>null</code>.
        /// </param>
        public ReceiveContext(IList<string> headers)
        {
            // A null headers list is replaced by an empty one, so HeadersList is never null. A
            // non-null list is wrapped, not copied, so later changes to that list by its owner
            // show through this read-only view.
            HeadersList = headers != null
                ? new ReadOnlyCollection<string>(headers)
                : new ReadOnlyCollection<string>(new List<string>());

            // This constructor always starts with an empty properties map, so readers of
            // SessionProperties never need a null check.
            SessionProperties = new Dictionary<string, string>();
        }

        /// <summary>
        /// Create an instance of this class with the given map of session properties.
        /// </summary>
        /// <param name="headers">
        /// Containing headers set by the sending client as key value pairs of text. 
        /// If this list is empty then an immutable empty list is set in the <see cref="HeadersList"/> field.
        /// This is never <code>null</code>.
        /// </param>
        /// <param name="properties">
        /// Containing session properties set by the sending client as key value pairs of text. 
        /// If the map is <code>null</code> an immutable empty list is set in the <see cref="SessionProperties"/> field.
        /// Otherwise this is never <code>null</code>.
        /// </param>
        public ReceiveContext(IList<string> headers, Dictionary<string,string> properties)
        {
            // Same null handling as the single-argument constructor, so both ways of building a
            // context give a non-null HeadersList.
            HeadersList = headers != null
                ? new ReadOnlyCollection<string>(headers)
                : new ReadOnlyCollection<string>(new List<string>());

            // A given map is stored as is, not copied, so the caller and this context share the
            // same dictionary. Only null is swapped for a new empty dictionary.
            SessionProperties = properties ?? new Dictionary<string, string>();
        }

        /// <summary>
        /// Standard string descriptive output for debugging and tracking.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The properties map becomes an array of key-value pairs before formatting. Neither
            // collection can be null here, because both constructors always assign them.
            return string.Format("Receive Context : Headers={0}, Session Properties={1}",
                HeadersList.ToArray().ToElementString(), SessionProperties.ToArray().ToElementString());
        }
    }
}
