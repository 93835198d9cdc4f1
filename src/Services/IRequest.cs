namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// A request that can tell how many bytes its serialized form needs.
    /// </summary>
    internal interface IRequest
    {
        /// <summary>
        /// Gets the expected size of the serialized request, in bytes.
        /// </summary>
        /// <returns>The size in bytes.</returns>
        int GetSize();
    }
}
