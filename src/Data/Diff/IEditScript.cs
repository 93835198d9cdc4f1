namespace EvteNex.ClientInterface.Data.Diff
{
    /// <summary>
    /// Receives the operations, in left-to-right order of the new sequence, that build the new
    /// sequence from the original one. Deletions are implied by what is neither matched nor
    /// inserted.
    /// </summary>
    internal interface IEditScript
    {
        /// <summary>
        /// Called for a span of the original sequence that is kept.
        /// </summary>
        /// <param name="offset">The offset of the span in the original sequence.</param>
        /// <param name="length">The length of the span.</param>
        /// <returns><c>true</c> to go on, <c>false</c> to abandon the diff.</returns>
        bool OnMatch(int offset, int length);

        /// <summary>
        /// Called for a span of the new sequence that is inserted.
        /// </summary>
        /// <param name="offset">The offset of the span in the new sequence.</param>
        /// <param name="length">The length of the span.</param>
        /// <returns><c>true</c> to go on, <c>false</c> to abandon the diff.</returns>
        bool OnInsert(int offset, int length);

        /// <summary>
        /// Called after the last operation.
        /// </summary>
        /// <returns><c>true</c> if the script is complete, <c>false</c> if it was abandoned.</returns>
        bool OnComplete();
    }
}
