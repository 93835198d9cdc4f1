using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.ClientInterface.Messaging.Topic
{
    /// <summary>
    /// Encapsulation of a topic message.
    /// Topic messages are sent from the server to the client.
    /// 
    /// The message format is:
    ///  topic-alias(int)   topic data (binary data).
    /// </summary>
    internal sealed class TopicMessage : IMessage
    {
        /// <summary>
        /// Parse a topic message.
        /// </summary>
        /// <param name="type">
        /// The type of message to parse.
        /// </param>
        /// <param name="encoding">
        /// The encoding of the message data to parse.
        /// </param>
        /// <param name="source">
        /// A <see cref="ByteBuffer"/> containing a topic message of the specified type.
        /// </param>
        public static TopicMessage Parse(MessageType type, MessageEncoding encoding, ByteBuffer source)
        {
            // The first four bytes are the topic ID. Decoding starts at the position after it.
            int topicId = source.GetInt32();
            // The body is decompressed if needed before the message is built.
            return new TopicMessage(type, topicId, MessageEncoder.Decode(encoding, source));
        }

        /// <see cref="IMessage.Type"/>
        public MessageType Type { get; private set; }

        /// <see cref="IMessage.Size"/>
        public int Size { get; private set; }

        /// <summary>
        /// The topic ID.
        /// </summary>
        public int TopicId { get; private set; }

        /// <summary>
        /// The topic value.
        /// </summary>
        public IInternalBytes Body { get; private set; }

        /// <summary>
        /// Constructs a new <see cref="TopicMessage"/> instance.
        /// </summary>
        private TopicMessage(MessageType type, int topicId, IInternalBytes data)
        {
            Type = type;
            TopicId = topicId;
            Body = data;
            // The size is the decoded length, which can differ from the number of bytes on the
            // wire.
            Size = data.Length;
        }

        /// <see cref="IMessage.Write"/>
        public void Write(Stream outputStream)
        {
            // Topic messages are only received, so writing them is unsupported.
            throw new System.NotSupportedException();
        }
    }
}
