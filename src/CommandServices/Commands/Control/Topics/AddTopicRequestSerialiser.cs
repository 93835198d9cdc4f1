using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using System;
using System.Text;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Content;
using EvteNex.ClientInterface.TopicDetails.Details.Serialisers;
using EvteNex.ClientInterface.TopicDetails.Details;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Sent from server to client to request that a topic be added
    /// </summary>
    internal sealed class AddTopicRequest
    {
        /// <summary>
        /// The path of the topic to create
        /// </summary>
        public string TopicPath
        {
            get;
            private set;
        }

        /// <summary>
        /// The details of the topic.
        /// </summary>
        public IInternalTopicDetails TopicDetails
        {
            get;
            private set;
        }

        /// <summary>
        /// The content from the topic.
        /// </summary>
        public IContent Content
        {
            get;
            private set;
        }
       
        /// <summary>
        /// A reference to a topic for all subsequent add response. The server sends this value 
        /// with the response to an <see cref="AddTopicRequest"/>. Used by the client to determine 
        /// whether the response relates to a topic it is waiting to have added.
        /// </summary>
        public int Reference
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Initialises a new instance of <see cref="AddTopicRequest"/>.
        /// </summary>
        /// <param name="topicPath">
        /// The path of the topic.
        /// </param>
        /// <param name="reference">
        /// The add topic request reference.
        /// </param>
        /// <param name="topicDetails">
        /// The topic details.
        /// </param>
        /// <param name="content">
        /// The topic content.
        /// </param>
        public AddTopicRequest(string topicPath, int reference, IInternalTopicDetails topicDetails, IContent content)
        {
            TopicPath = topicPath;
            Reference = reference;
            this.TopicDetails = topicDetails;
            this.Content = content;
        }

        /// <summary>
        /// <see cref="object.Equals(object)"/>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var o = obj as AddTopicRequest;

            // Reference and content are left out of equality, so requests differing only in those
            // compare equal.
            return o != null && TopicPath == o.TopicPath &&
                Object.Equals(this.TopicDetails, o.TopicDetails);
        }

        /// <summary>
        /// <see cref="object.GetHashCode()"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Hash uses path and details only, the same fields compared in Equals.
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH, TopicPath, this.TopicDetails);
        }

        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder("Add Topic: ");
            sb.AppendFormat("{0} ({1})", TopicPath, this.TopicDetails);
            return sb.ToString();
        }
    }

    /// <summary>
    /// Handles serialisation of <see cref="AddTopicRequest"/> instances.
    /// </summary>
    internal class AddTopicRequestSerialiser
        : AbstractSerialiser<AddTopicRequest>
    {

        /// <summary>
        /// Construct an instance of <see cref="AddTopicRequestSerialiser"/>.
        /// </summary>
        /// <param name="topicDetailsSerialiser">
        /// The topic details serialiser.
        /// </param>
        /// <param name="contentSerialiser">
        /// The content serialiser.
        /// </param>
        public AddTopicRequestSerialiser(TopicDetailsSerialiser topicDetailsSerialiser,
            ContentSerialiser contentSerialiser)
        {
            theTopicDetailsSerialiser = topicDetailsSerialiser;
            theContentSerialiser = contentSerialiser;
        }

        #region IPushSerialiser implementation

        /// <see cref="AbstractSerialiser{T}.Write"/>
        public override void Write(Stream output, AddTopicRequest value)
        {
            EncodedDataCodec.WriteString(output, value.TopicPath);
            // Reference follows the path and precedes the details; the reader depends on this
            // order.
            EncodedDataCodec.WriteInt32(output, value.Reference);
            
            var details = value.TopicDetails;
            theTopicDetailsSerialiser.Write(output, details);
            
            var content = value.Content;
            
            // A one-byte presence flag precedes optional content: 0 means no content follows, 1
            // means serialised content follows.
            if (content == null)
            {
                EncodedDataCodec.WriteByte(output, 0);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 1);
                theContentSerialiser.Write(output, content);
            }
        }

        protected override AddTopicRequest ReadUnchecked(Stream input)
        {
            var path = EncodedDataCodec.ReadString(input);
            var reference = EncodedDataCodec.ReadInt32(input);
            var details = theTopicDetailsSerialiser.Read(input);
            IContent content;
            
            var optionValue = EncodedDataCodec.ReadByte(input);
            // Only 0 and 1 are valid flag values; anything else means the stream is out of step,
            // so reading stops with an error.
            switch (optionValue)
            {
                case 0:
                    content = null;
                    break;
                case 1:
                    content = theContentSerialiser.Read(input);
                    break;
                default:
                    throw new IOException("Invalid content option value.");
            }
            return new AddTopicRequest(path, reference, details, content);
        }

        #endregion
        #region Instance Fields

        /// <summary>
        /// The details serialiser.
        /// </summary>
        private readonly TopicDetailsSerialiser theTopicDetailsSerialiser;

        /// <summary>
        /// The content serialiser.
        /// </summary>
        private readonly ContentSerialiser theContentSerialiser;

        #endregion
    }
}
