/*
 * Value holding a send to a topic on behalf of a session: session id, topic path, content and send
 * options, all set once in the constructor. AsSendRequest drops the session to give the plain
 * SendRequest form, and equality compares all four fields.
 */
using System;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.CommandServices.Commands.Send;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.CommandServices.Types;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class ClientSendRequest
    {
        public ISessionId Session { get; private set; }
        public string TopicPath { get; private set; }
        public IContent Content { get; private set; }
        public ITopicSendOptions SendOptions { get; private set; }

        public ClientSendRequest(ISessionId session, string topic, IContent content, ITopicSendOptions options)
        {
            Session = session;
            TopicPath = topic;
            Content = content;
            SendOptions = options;
        }

        /// <summary>
        /// Builds a new SendRequest from the topic, content and options only; the session id is not
        /// carried over.
        /// </summary>
        public SendRequest AsSendRequest()
        {
            return new SendRequest(TopicPath, Content, SendOptions);
        }

        protected bool Equals(ClientSendRequest other)
        {
            return Equals(Session, other.Session) && string.Equals(TopicPath, other.TopicPath) && Equals(Content, other.Content) && Equals(SendOptions, other.SendOptions);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Requires an exact type match, so an instance of a subclass never equals a
            // ClientSendRequest.
            return obj.GetType() == typeof(ClientSendRequest) && Equals((ClientSendRequest)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same four fields that Equals compares, so equal requests hash alike. Each
            // field is dereferenced directly here and must be non-null.
            return HashCode.Combine(Session.GetHashCode(), TopicPath.GetHashCode(), Content.GetHashCode(), SendOptions.GetHashCode());
        }

        public override string ToString()
        {
            // Content appears only as its Length, for example "ClientSendRequest[s1, a/b, opts, 5
            // bytes]".
            return string.Format("{0}[{1}, {2}, {3}, {4} bytes]", GetType().Name, Session, TopicPath, SendOptions, Content.Length);
        }
    }
}
