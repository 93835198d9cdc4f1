namespace EvteNex.DiffusionCore.Serialization
{
    /// <summary>
    /// A value of type <typeparamref name="T"/> that may be absent; visitors are told which.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    internal interface ISerializationOption<T>
    {
        /// <summary>
        /// Calls <see cref="ISerializationOptionVisitor{T}.None"/> or
        /// <see cref="ISerializationOptionVisitor{T}.Some"/> on the visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        void Accept(ISerializationOptionVisitor<T> visitor);

        /// <summary>
        /// Calls <see cref="ISerializationOptionIoVisitor{T}.None"/> or
        /// <see cref="ISerializationOptionIoVisitor{T}.Some"/> on the visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <exception cref="System.IO.IOException">If the visitor fails on its stream.</exception>
        void Accept(ISerializationOptionIoVisitor<T> visitor);
    }
}
