namespace EvteNex.ClientInterface.Data.Diff
{
    /// <summary>
    /// The outcome of a binary diff.
    /// </summary>
    internal enum EditScriptResult
    {
        /// <summary>
        /// The edit script was completed.
        /// </summary>
        SUCCESS,

        /// <summary>
        /// The two sequences are equal; nothing was passed to the edit script.
        /// </summary>
        NO_CHANGE,

        /// <summary>
        /// The diff was abandoned or gives nothing to reuse; the new sequence replaces the old
        /// one whole.
        /// </summary>
        REPLACE
    }
}
