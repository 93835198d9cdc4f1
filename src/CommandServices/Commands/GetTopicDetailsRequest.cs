using System;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands
{
    /// <summary>
    /// Request to get information about a topic and return it to the requesting session.
    /// </summary>
    internal class GetTopicDetailsRequest
    {
        /// <summary>
        /// Constructs an instance of <see cref="GetTopicDetailsRequest"/>
        /// </summary>
        /// <param name="topicPath">
        /// The topic path 
        /// </param>
        /// <param name="level">
        /// The level of detail required
        /// </param>
        public GetTopicDetailsRequest(String topicPath, TopicDetailsLevel level)
        {
            TopicPath = topicPath;
            Level = level;
        }

        /// <summary>
        /// Specified level of detail.
        /// </summary>
        public TopicDetailsLevel Level { get; private set; }

        /// <summary>
        /// The path of the topic whose details are requested.
        /// </summary>
        public string TopicPath { get; private set; }

        /// <see cref="object.GetHashCode()"/>
        public override int GetHashCode()
        {
            // Hash covers both path and level, matching the fields compared in Equals, so equal
            // requests hash equally.
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH, TopicPath, Level);
        }

        /// <summary>
        /// Determine whether 2 instances of this type are equal.
        /// </summary>
        /// <param name="obj">
        /// Value to compare to
        /// </param>
        /// <returns>
        /// True if the parameter is non null, not the same object reference and value equal
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact type check keeps equality symmetric if a subclass is ever compared with this
            // type.
            if (obj == null ||
                GetType() != obj.GetType())
            {
                return false;
            }
            var rhs = obj as GetTopicDetailsRequest;
            // TopicPath is dereferenced here, so an instance built with a null path throws on
            // Equals rather than returning false.
            return rhs != null &&
                   TopicPath.Equals(rhs.TopicPath) &&
                   Level.Equals(rhs.Level);
        }

        /// <summary>
        /// Return a string based representation 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Only the type name is printed; path and level are left out of the text form.
            return GetType().Name;
        }
    }

    /// <summary>
    /// Handles serialisation of <see cref="GetTopicDetailsRequest"/> instances.
    /// </summary>
    internal class GetTopicDetailsRequestSerialiser
        : AbstractSerialiser<GetTopicDetailsRequest>
    {
        /// <inheritdoc />
        public override void Write(Stream output, GetTopicDetailsRequest value)
        {
            // Field order on the wire is path then level byte; ReadUnchecked must read them in the
            // same order.
            EncodedDataCodec.WriteString(output, value.TopicPath);
            EncodedDataCodec.WriteByte(output, value.Level.Code);
        }

        /// <inheritdoc />
        protected override GetTopicDetailsRequest ReadUnchecked(Stream input)
        {
            var selector = EncodedDataCodec.ReadString(input);
            // The level is sent as its one-byte code, so each level must keep a distinct code that
            // fits in a byte.
            var level = CodeEnum<TopicDetailsLevel,byte>.FromCode(EncodedDataCodec.ReadByte(input));
            return new GetTopicDetailsRequest(selector, level);
        }
    }
}
