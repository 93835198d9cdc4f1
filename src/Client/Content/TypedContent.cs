using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Content {

    /// <summary>
    /// The internal type of an IContent.
    /// </summary>
    internal class TypedContent : EvteNex.ClientInterface.Content.Content {
        /// <summary>
        /// Construct a TypedContent from a byte array of the given type.
        /// </summary>
        /// @param bytes
        ///     The bytes.
        /// @param encoding
        ///     The bytes encoding type.
        /// @param type
        ///     The type of this instance.
        public TypedContent(byte[] bytes, ContentEncoding encoding,
            TopicType type) : base(bytes, encoding) {

            // The type is fixed at construction because its setter is private.
            Type = type;
        }

        /// <summary>
        /// The type of this instance.
        /// </summary>
        /// <value>
        /// TopicType for this TypedContent.
        /// </value>
        public TopicType Type { get; private set; }
    }
}
