namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    ///     The result of a filter operation.
    /// </summary>
    internal enum FilterResult : byte
    {
        /// <summary>
        ///     The filter succeeded.
        /// </summary>
        Success = 0,

        /// <summary>
        ///     The filter failed.
        /// </summary>
        Failure = 1,
    }
}
