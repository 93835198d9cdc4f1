namespace EvteNex.DiffusionCore.Serialization
{
    /// <summary>
    /// Visits an <see cref="ISerializationOption{T}"/> to read or write it on a stream, so either
    /// call may fail with an <see cref="System.IO.IOException"/>.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    internal interface ISerializationOptionIoVisitor<T>
    {
        /// <summary>
        /// Called when the option holds no value.
        /// </summary>
        /// <exception cref="System.IO.IOException">If the stream fails.</exception>
        void None();

        /// <summary>
        /// Called when the option holds a value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="System.IO.IOException">If the stream fails.</exception>
        void Some(T value);
    }
}
