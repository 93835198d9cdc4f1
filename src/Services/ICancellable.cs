namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// An operation in progress that can be cancelled.
    /// </summary>
    internal interface ICancellable
    {
        /// <summary>
        /// Cancels the operation.
        /// </summary>
        void Cancel();
    }
}
