namespace EvteNex.ClientInterface.Client.Topics
{
    using System;
    using Features.Control.Topics;
    using EvteNex.ClientInterface.Client.Features.Topics;
    using EvteNex.ClientInterface.Client.Session;

    /// <summary>
    /// Base interface for topic details builders, which
    /// provides get and set methods for common properties. This interface
    /// may be used on its own, where specific topic type details are not
    /// appropriate to be used, such as during the initial handshake phase
    /// of establishing a session, however for general purpose usage, it is
    /// preferable to use the <see cref="ITopicDetailsBuilder{TD}"/> or
    /// <see cref="ITopicDetailsBuilder{TB,TD}"/> instead.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ITopicDetailsBuilder
    {
        /// <summary>
        /// Builds the details, allowing the information provided
        /// in this builder to be used in other processes, such as
        /// creating topics.
        /// </summary>
        /// <returns>A Details object describing a topic type.</returns>
        object Build();
    }

    /// <summary>
    /// Generic implementation of the <see cref="ITopicDetailsBuilder"/>
    /// which allows the generic type of the details created using this builder
    /// to be specified and thereby utilised during the usage of the builder.
    /// </summary>
    /// <typeparam name="TD">Topic Details type.</typeparam>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ITopicDetailsBuilder<out TD> : ITopicDetailsBuilder where TD : ITopicDetails
    {
        /// <summary>
        /// The name of a manually configured reference 'routing topic', which allows
        /// this topic to serve as a source in the topic source mapping system. While this
        /// can still be specified, it is <b>highly recommended</b> users instead only use
        /// topic source mapping and utilise explicit properties within reference topics to
        /// reference the various topics in the mapping. To achieve this, see the
        /// <see cref="Property.Core.PROPERTIES"/> class.
        /// </summary>
        /// <param name="reference">The wildcard reference pattern.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        ITopicDetailsBuilder<TD> SetReference(string reference);

        /// <summary>
        /// Set the tidy flag to indicate whether, in the support of topic reference counting,
        /// this topic should be destroyed as soon as the current registration count reaches zero.
        /// </summary>
        /// <remarks>
        /// It is preferable to use this, as high-frequency topic creation is discouraged within Diffusion.
        /// </remarks>
        /// <param name="tidy">True to indicate immediate topic destruction, false for Diffusion default behavior.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        ITopicDetailsBuilder<TD> SetTidyOnUnsubscribe(bool tidy);

        /// <summary>
        /// Adds a property to be applied to the topic on creation. Properties are used to
        /// facilitate the topic source mapping feature, but can also be used both internally
        /// by reference topics as well as by collaborators utilising the same reference. As of
        /// Diffusion version 5.1 a constant is available to use for utilising the topic source
        /// mapping features, which is found in <see cref="Property.Core"/>.
        /// </summary>
        /// <param name="key">The key to which the value is associated.</param>
        /// <param name="value">The value to specify for the given key.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        ITopicDetailsBuilder<TD> SetProperty(string key, string value);

        /// <summary>
        /// Resets all properties in the builder to their default, or empty, values.
        /// </summary>
        /// <returns>This, to facilitate fluent builders.</returns>
        ITopicDetailsBuilder<TD> Reset();

        /// <summary>
        /// Builds the details, allowing the information provided
        /// in this builder to be used in other processes, such as
        /// creating topics.
        /// </summary>
        /// <returns>A Details object describing a topic type.</returns>
        new TD Build();
    }

    /// <summary>
    /// Extended base interface for topic details builders, which
    /// provides get and set methods for common properties. The
    /// builder does not support the json topic type and its properties;
    /// instead the <see cref="ITopicDetailsBuilder{TD}"/> interface,
    /// which is extended by this interface, is recommended for use with
    /// the <see cref="IJsonTopicClient"/>.
    /// </summary>
    /// <typeparam name="TB">
    /// The type of the implementing interface/code, used to support
    /// fluent-style property 'setter' methods.
    /// </typeparam>
    /// <typeparam name="TD">Topic Details type.</typeparam>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ITopicDetailsBuilder<out TB, out TD> : ITopicDetailsBuilder<TD>
        where TB : ITopicDetailsBuilder<TD>
        where TD : ITopicDetails
    {
        /// <summary>
        /// The name of a manually configured reference 'routing topic', which allows
        /// this topic to serve as a source in the topic source mapping system. While this
        /// can still be specified, it is <b>highly recommended</b> users instead only use
        /// topic source mapping and utilise explicit properties within reference topics to
        /// reference the various topics in the mapping. To achieve this, see the
        /// <see cref="Property.Core.PROPERTIES"/> class.
        /// </summary>
        /// <param name="reference">The wildcard reference pattern.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        new TB SetReference(string reference);

        /// <summary>
        /// Set the tidy flag to indicate whether, in the support of topic reference counting,
        /// this topic should be destroyed as soon as the current registration count reaches zero.
        /// </summary>
        /// <remarks>
        /// It is preferable to use this, as high-frequency topic creation is discouraged within Diffusion.
        /// </remarks>
        /// <param name="tidy">True to indicate immediate topic destruction, false for Diffusion default behavior.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        new TB SetTidyOnUnsubscribe(bool tidy);

        /// <summary>
        /// Adds a property to be applied to the topic on creation. Properties are used to
        /// facilitate the topic source mapping feature, but can also be used both internally
        /// by reference topics as well as by collaborators utilising the same reference. As of
        /// Diffusion version 5.1 a constant is available to use for utilising the topic source mapping
        /// features, which is found in <see cref="Property.Core"/>.
        /// </summary>
        /// <param name="key">The key to which the value is associated.</param>
        /// <param name="value">The value to specify for the given key.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        new TB SetProperty(string key, string value);

        /// <summary>
        /// Resets all properties in the builder to their default, or empty, values.
        /// </summary>
        /// <returns>This, to facilitate fluent builders.</returns>
        new TB Reset();
    }
}
