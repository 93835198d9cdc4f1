namespace EvteNex.ClientInterface.Client.Types
{
    /// <summary>
    ///     A report of an error with its position.
    /// </summary>
    public interface IErrorReport
    {
        /// <summary>
        ///     Gets the error message.
        /// </summary>
        string Message { get; }

        /// <summary>
        ///     Gets the line of the error.
        /// </summary>
        int Line { get; }

        /// <summary>
        ///     Gets the column of the error.
        /// </summary>
        int Column { get; }
    }
}
