/*
 * Tests how the first byte of an incoming message splits into a message type and an encoding, and
 * which first bytes MessageParser accepts. Also tests how a conversation set keeps or ends a
 * conversation depending on what its response handler returns. Each part runs on its own, with no
 * connection.
 */
using System;
using EvteNex.ClientInterface.Messaging;
using Xunit;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Core.Connection.Connectors;
using EvteNex.ClientInterface.Messaging.Control;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// The first byte of a message, as the connection reads it (the type in bits 0x3F, the
    /// encoding in bits 0xC0), and the conversations that service responses end.
    /// </summary>
    public class ServicesTests
    {
        [Fact]
        public void TypeAndEncodingShareTheFirstByte()
        {
            foreach (MessageType type in Enum.GetValues(typeof(MessageType)))
            {
                foreach (var encoding in new[] { MessageEncoding.NONE, MessageEncoding.ZLIB })
                {
                    // OR-ing the two is valid because type and encoding use separate bits, so each
                    // converter must recover its own part whatever the other part holds.
                    var first = (byte)(type.ToByte() | encoding.ToByte());

                    Assert.Equal(type, MessageTypeConverter.FromByte(first));
                    Assert.Equal(encoding, MessageEncodingConverter.FromByte(first));
                }
            }

            // The reserved encoding bits read as no encoding and leave the type alone.
            var reserved = (byte)(0x80 | MessageType.TOPIC_VALUE.ToByte());
            // Both 0x80 and 0xC0 read as NONE.
            Assert.Equal(MessageEncoding.NONE, MessageEncodingConverter.FromByte(reserved));
            Assert.Equal(MessageEncoding.NONE, MessageEncodingConverter.FromByte((byte)(reserved | 0x40)));
            Assert.Equal(MessageType.TOPIC_VALUE, MessageTypeConverter.FromByte(reserved));
        }

        [Fact]
        public void ParserRefusesATypeItDoesNotReceive()
        {
            var parser = new MessageParser();
            var empty = new ByteBuffer(0, true);

            // An abort is accepted even with the ZLIB bit set and an empty body, and the parser
            // returns the shared instance.
            Assert.Same(AbortNotificationMessage.INSTANCE,
                parser.ParseMessage((byte)(MessageType.ABORT.ToByte() | MessageEncoding.ZLIB.ToByte()), empty));
            // Zero, CLOSE, 9 and 0x3F, which is all type bits set, are each refused with
            // ParseMessageException.
            foreach (var first in new byte[] { 0, MessageType.CLOSE.ToByte(), 9, 0x3F })
            {
                Assert.Throws<ParseMessageException>(() => parser.ParseMessage(first, empty));
            }
        }

        [Fact]
        public void ActiveKeepsAConversationOpenAndDoneEndsIt()
        {
            // The generator starts from 0 and the last assertion sees id 1, so the first
            // conversation gets an id one above the starting value.
            var conversations = new SessionConversationSetFactory(new ConversationIdGenerator(0)).NewConversationSet();
            // The handler returns Active for the first response and Done for the second, so both
            // outcomes are exercised in order.
            var results = new Queue<ResponseResult>(new[] { ResponseResult.Active, ResponseResult.Done });
            var cid = conversations.NewConversation(
                new ResponseHandler<string>(null, (id, response) => results.Dequeue(), null));

            conversations.Respond(cid, "first");
            Assert.Equal(1, conversations.Size);
            conversations.Respond(cid, "second");
            Assert.Equal(0, conversations.Size);
            // Once Done has ended the conversation, a further response is refused with an
            // exception.
            Assert.Throws<NoSuchConversationException>(() => conversations.Respond(cid, "third"));
            Assert.Equal(1L, cid.Id);
        }
    }
}
