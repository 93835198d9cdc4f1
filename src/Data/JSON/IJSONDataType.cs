namespace EvteNex.ClientInterface.Data.JSON
{
    /// <summary>
    /// The JSON data type.
    /// </summary>
    public interface IJSONDataType : IDataType<IJSON>
    {
        /// <summary>
        /// Parses JSON text into a JSON value.
        /// </summary>
        /// <param name="json">The JSON text.</param>
        /// <returns>The JSON value.</returns>
        /// <exception cref="System.ArgumentException"><paramref name="json"/> is null or empty.</exception>
        /// <exception cref="System.IO.InvalidDataException"><paramref name="json"/> is not JSON.</exception>
        IJSON FromJSONString(string json);

        /// <summary>
        /// Gets the binary delta type of JSON values.
        /// </summary>
        IDeltaType<IJSON, IBinaryDelta> BinaryDeltaType { get; }
    }
}
