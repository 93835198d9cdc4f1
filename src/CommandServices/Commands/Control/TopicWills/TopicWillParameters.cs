using System;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.TopicWills
{
    /// <summary>
    /// Represents parameters for a topic will
    /// </summary>
    internal struct TopicWillParameters : IEquatable<TopicWillParameters>
    {
        /// <summary>
        /// The possible options for what the server should do when the topic will is triggered
        /// </summary>
        public enum TopicWill
        {
            /// <summary>
            /// Remove topics matching the topic wills topic path
            /// </summary>
            REMOVE_TOPICS,
        }

        /// <summary>
        /// The topic that is being removed on sessin close
        /// </summary>
        private readonly string topicPath;
        /// <summary>
        /// The will that will be executed when the session is closed/ lost
        /// </summary>
        private readonly TopicWill will;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TopicWillParameters"/>
        /// struct.
        /// </summary>
        public TopicWillParameters(string topicPath, TopicWill will)
        {
            // Rejecting null here lets GetHashCode and the serialiser dereference the path without
            // further checks. An empty path is still accepted.
            if (topicPath == null)
            {
                throw new ArgumentNullException(nameof(topicPath));
            }

            this.topicPath = topicPath;
            this.will = will;
        }

        /// <summary>
        /// The topic path
        /// </summary>
        public string TopicPath => topicPath;

        /// <summary>
        /// The action to perform when the session is lost/closed
        /// </summary>
        public TopicWill Will => will;

        /// <summary>
        /// Returns whether this object is equal to another TopicWillParemeter object
        /// </summary>
        /// <param name="other">The other TopicWillParameter to compare with</param>
        /// <returns>True if equal, false otherwise</returns>
        public bool Equals(TopicWillParameters other)
        {
            // string.Equals compares ordinally and case-sensitively, so "/a" and "/A" count as
            // different wills.
            return string.Equals(topicPath, other.topicPath) && will == other.will;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // The type test comes before the unboxing cast, so a boxed value of any other type
            // returns false instead of throwing.
            return obj is TopicWillParameters && Equals((TopicWillParameters)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Only the two fields that Equals compares are hashed, so equal parameters always hash
            // alike.
            return HashCode.Combine(topicPath.GetHashCode(), will.GetHashCode());
        }

        /// <summary>
        /// Returns if one TopicWillParameters is equals to another TopicWillParameters
        /// </summary>
        /// <param name="left">The left TopicWillParameters to compare with</param>
        /// <param name="right">The right TopicWillParameters to compare with</param>
        /// <returns>True if equal, false otherwise</returns>
        public static bool operator ==(TopicWillParameters left, TopicWillParameters right)
        {
            // Both operators go through Equals, so == and != can never disagree with it.
            return left.Equals(right);
        }

        /// <summary>
        /// Returns if one TopicWillParameters is not equals to another TopicWillParameters
        /// </summary>
        /// <param name="left">The left TopicWillParameters to compare with</param>
        /// <param name="right">The right TopicWillParameters to compare with</param>
        /// <returns>True if not equal, false otherwise</returns>
        public static bool operator !=(TopicWillParameters left, TopicWillParameters right)
        {
            return !left.Equals(right);
        }
    }

    /// <summary>
    /// Serialiser for ClientApi.TopicWillParameters.
    /// </summary>
    internal class TopicWillParametersSerlialiser : AbstractSerializer<TopicWillParameters>
    {

        /// <inheritdoc/>
        protected override TopicWillParameters ReadUnchecked(System.IO.Stream input)
        {

            // On the wire the path string comes first, then one byte for the will. Write must emit
            // them in the same order.
            string topicPath = EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.ReadString(input);
            // The cast does not check that the byte names a defined TopicWill member.
            TopicWillParameters.TopicWill onWillTriggered = (TopicWillParameters.TopicWill)EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.ReadByte(input);

            return new TopicWillParameters(topicPath, onWillTriggered);
        }

        /// <inheritdoc/>
        public override void Write(System.IO.Stream output, TopicWillParameters value)
        {
            EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.WriteString(output, value.TopicPath);
            // Only the low byte of the enum value is written. REMOVE_TOPICS is 0.
            EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.WriteByte(output, (byte)value.Will);
        }
    }
}
