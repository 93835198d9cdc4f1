using System;
using System.IO;
using System.Text;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.ClientInterface.Messaging.Topic
{
    /// <summary>
    /// Encapsulation of a fetch message.
    /// Fetch messages are sent from the client to the server and from the server to the client.
    /// 
    /// Fetch messages are used to retrieve topic data that is not being actively streamed.
    /// 
    /// The message format is:
    ///  &lt;path-string&gt; + 0x02 + &lt;conversation-id&gt; + 0x01 + &lt;binary-data&gt;
    /// </summary>
    internal sealed class FetchMessage : IMessage
    {
        /// <summary>
        /// Parse a fetch message.
        /// </summary>
        /// <param name="source">
        /// A <see cref="ByteBuffer"/> containing a fetch message.
        /// </param>
        public static FetchMessage Parse(ByteBuffer source)
        {
            // Searches only the unread part of the buffer for the 0x02 marker that ends the path.
            int pathEnd = Array.FindIndex(
                source.Bytes,
                source.Position,
                source.Remaining,
                x => x == 0x02);
            // FindIndex returns an absolute array index, so the current position is subtracted to
            // get the path length.
            byte[] pathBytes = new byte[pathEnd - source.Position];
            source.Get(pathBytes, 0, pathBytes.Length);

            // Skip the terminator.
            source.Skip(1);

            // The conversation ID runs up to a 0x01 marker, and the search starts after the
            // skipped 0x02.
            int idEnd = Array.FindIndex(
                source.Bytes,
                source.Position,
                source.Remaining,
                x => x == 0x01);
            // As above, the absolute index minus the position gives the ID length.
            byte[] idBytes = new byte[idEnd - source.Position];
            source.Get(idBytes, 0, idBytes.Length);

            // Skip the terminator.
            source.Skip(1);

            // The ID is read as ASCII text and the path as UTF-8. Everything left in the buffer
            // becomes the body.
            return new FetchMessage(
                ConversationId.FromStringRepresentation(Encoding.ASCII.GetString(idBytes)),
                Encoding.UTF8.GetString(pathBytes),
                Bytes.FromByteBuffer(source));
        }

        /// <see cref="IMessage.Type"/>
        public MessageType Type { get; private set; }

        /// <see cref="IMessage.Size"/>
        public int Size { get { return Body.Length; } }

        /// <summary>
        /// Path of the topic for which this fetch message is associated.
        /// </summary>
        public string TopicPath { get; private set; }

        /// <summary>
        /// The conversation related to this fetch message.
        /// </summary>
        public ConversationId ConversationId { get; private set; }

        /// <summary>
        /// The topic value.
        /// </summary>
        public IInternalBytes Body { get; private set; }

        /// <summary>
        /// Constructs a new <see cref="FetchMessage"/> instance.
        /// </summary>
        private FetchMessage(ConversationId cid, string topicPath, IInternalBytes data)
        {
            // The type is always FETCH_REPLY, whatever type the parsed message had.
            Type = MessageType.FETCH_REPLY;
            TopicPath = topicPath;
            Body = data;
            ConversationId = cid;
        }

        /// <see cref="IMessage.Write"/>
        public void Write(Stream outputStream)
        {
            // Fetch messages can only be parsed here, never written.
            throw new NotSupportedException();
        }
    }
}
