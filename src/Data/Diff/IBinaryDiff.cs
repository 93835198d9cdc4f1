namespace EvteNex.ClientInterface.Data.Diff
{
    /// <summary>
    /// Computes the differences between two byte sequences and reports them to an edit script.
    /// </summary>
    internal interface IBinaryDiff
    {
        /// <summary>
        /// Diffs two array segments.
        /// </summary>
        /// <param name="left">The array holding the original (left) sequence.</param>
        /// <param name="leftOffset">The index of the first byte of the left sequence.</param>
        /// <param name="leftLength">The length of the left sequence.</param>
        /// <param name="right">The array holding the new (right) sequence.</param>
        /// <param name="rightOffset">The index of the first byte of the right sequence.</param>
        /// <param name="rightLength">The length of the right sequence.</param>
        /// <param name="editScript">The script that receives the matches and insertions that
        /// build the right sequence, with offsets relative to each sequence's start.</param>
        /// <returns>Whether the script was completed, the sequences are equal, or the right
        /// sequence should be sent whole.</returns>
        EditScriptResult Diff(
            byte[] left,
            int leftOffset,
            int leftLength,
            byte[] right,
            int rightOffset,
            int rightLength,
            IEditScript editScript);
    }
}
