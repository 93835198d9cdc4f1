namespace EvteNex.DiffusionCore.Serialization
{
    /// <summary>
    /// Visits an <see cref="ISerializationOption{T}"/>.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    internal interface ISerializationOptionVisitor<T>
    {
        /// <summary>
        /// Called when the option holds no value.
        /// </summary>
        void None();

        /// <summary>
        /// Called when the option holds a value.
        /// </summary>
        /// <param name="value">The value.</param>
        void Some(T value);
    }
}
