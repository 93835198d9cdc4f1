namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// The result of applying a JSON patch to a topic.
    /// </summary>
    public interface IJSONPatchResult
    {
        /// <summary>
        /// Gets the index of the patch operation that failed, or <see langword="null"/> if the
        /// patch was applied.
        /// </summary>
        int? FailedOperation { get; }
    }
}
