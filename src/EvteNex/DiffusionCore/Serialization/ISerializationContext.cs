using System;

namespace EvteNex.DiffusionCore.Serialization
{
    /// <summary>
    /// Finds the serializer for a type, such as the request and response types of a service.
    /// </summary>
    internal interface ISerializationContext
    {
        /// <summary>
        /// Gets the serializer for values of type <typeparamref name="TV"/>.
        /// </summary>
        /// <typeparam name="TV">The value type.</typeparam>
        /// <returns>The serializer.</returns>
        /// <exception cref="ArgumentException">If the context has no serializer for the type.</exception>
        ISerializer<TV> SerializerFor<TV>();

        /// <summary>
        /// Gets the serializer for values of the given type.
        /// </summary>
        /// <param name="type">The value type.</param>
        /// <returns>The serializer.</returns>
        /// <exception cref="ArgumentException">If the context has no serializer for the type.</exception>
        ISerializer SerializerFor(Type type);
    }
}
