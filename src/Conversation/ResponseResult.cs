namespace EvteNex.ClientInterface.Conversation
{
    /// <summary>
    ///     What an <see cref="IResponseHandler"/> returns after handling a response.
    /// </summary>
    internal enum ResponseResult
    {
        /// <summary>
        ///     The conversation is finished; later responses for it are not handled.
        /// </summary>
        Done,

        /// <summary>
        ///     The conversation stays open for further responses.
        /// </summary>
        Active
    }
}
