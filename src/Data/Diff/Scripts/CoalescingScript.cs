using System;

namespace EvteNex.ClientInterface.Data.Diff.Scripts
{
    /// <summary>
    /// An edit script that coalesces matches into a single decision, allowing
    /// delegate scripts to build a simpler result.
    /// 
    /// <para>This script also handles the offsetting of the left and right sequences.</para>
    /// </summary>
    internal sealed class CoalescingScript
    {
        /// <summary>
        /// Pending operation types.
        /// </summary>
        private enum Operation
        {
            INSERT,
            MATCH,
            NOOP
        }

        /// <summary>
        /// The target script.
        /// </summary>
        private readonly IEditScript delegateScript;

        /// <summary>
        /// The starting offset in the left sequence.
        /// </summary>
        private readonly int leftOffset;

        /// <summary>
        /// The starting offset in the right sequence.
        /// </summary>
        private readonly int rightOffset;

        /// <summary>
        /// The pending operation.
        /// </summary>
        private Operation pendingOperation = Operation.NOOP;

        /// <summary>
        /// The pending offset.
        /// </summary>
        private int pendingOffset;

        /// <summary>
        /// The pending length.
        /// </summary>
        private int pendingLength;

        /// <summary>
        /// Controls whether we have successfully flushed a decision or not (should
        /// only flush when a different operation occurs).
        /// 
        /// <para>This flag is required as the script determines the edit difference
        /// based on yields.</para>
        /// </summary>
        private bool neverFlushed = true;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="leftOffset">The left offset to apply. Must be greater than or equal to 0.</param>
        /// <param name="rightOffset">The right offset to apply. Must be greater than or equal to 0.</param>
        /// <param name="delegateScript">The script to generate final results.</param>
        public CoalescingScript(int leftOffset, int rightOffset, IEditScript delegateScript)
        {
            if (leftOffset < 0)
            {
                throw new ArgumentOutOfRangeException("leftOffset", "Must be greater than or equal to 0.");
            }

            if (rightOffset < 0)
            {
                throw new ArgumentOutOfRangeException("rightOffset", "Must be greater than or equal to 0.");
            }

            this.delegateScript = delegateScript ?? throw new ArgumentNullException("delegateScript");
            this.leftOffset = leftOffset;
            this.rightOffset = rightOffset;
        }

        #region Diff operation helpers

        /// <summary>
        /// Records a match operation.
        /// 
        /// <para>If the last operation was a match, this operation is coalesced into a
        /// single match. Otherwise, the last operation is performed and this match
        /// pended.</para>
        /// </summary>
        /// <param name="offset">The line that was matched.</param>
        /// <param name="length">The number of lines that were verbatim matches.</param>
        /// <returns>True if operation succeeds, false to bail out of diff process.</returns>
        public bool OnMatch(int offset, int length)
        {
            // Match offsets are rebased against the left sequence and insert offsets against the
            // right.
            return Process(Operation.MATCH, offset - leftOffset, length);
        }

        /// <summary>
        /// Records an insert operation.
        /// 
        /// <para>If the last operation was an insertion, this operation is coalesced into a single insertion. Otherwise, the last operation is performed and this movement pended.</para>
        /// </summary>
        /// <remarks>
        /// Inserts are taken to operate at position once ahead of
        /// the match, so match 5 insert 1 means "after 5".
        /// </remarks>
        /// <param name="offset">The line that was matched.</param>
        /// <param name="length">The number of lines that were verbatim matches.</param>
        /// <returns>True if operation succeeds, false to bail out of diff process.</returns>
        public bool OnInsert(int offset, int length)
        {
            return Process(Operation.INSERT, offset - rightOffset, length);
        }

        /// <summary>
        /// Performs a delete operation.
        /// 
        /// <para>As all algorithm operations yield on the leftmost side of their
        /// span, this operation is absorbed and queues nothing. However, it will
        /// flush the pending operation as it determines the target is running
        /// its own course.</para>
        /// </summary>
        /// <returns>True if operation succeeds, false to bail out of diff process.</returns>
        public bool OnDelete()
        {
            // Pending noop means we have already completed (likely yield of zero
            // lines from a delta).
            if (pendingOperation == Operation.INSERT)
                return true;

            // The pending operation is flushed, because the delete ends any run that could have
            // coalesced with later operations.
            bool result = FlushPending();

            pendingOperation = Operation.NOOP;
            return result;
        }

        /// <summary>
        /// Performs final processing.
        /// </summary>
        /// <remarks>
        /// Called at the end of the diff process. This routine flushes any pending
        /// operation, and terminates the target edit script.
        /// </remarks>
        /// <param name="leftLength">The left sequence length.</param>
        /// <param name="rightLength">The right sequence length.</param>
        /// <returns>The result result of the diff process.</returns>
        public EditScriptResult OnComplete(int leftLength, int rightLength)
        {
            // When nothing was ever flushed, at most one operation ever occurred, so the result
            // can be classified without emitting anything.
            if (neverFlushed)
            {
                // Special case zero operation and exactly matching otherwise
                // special indicate to perform insert.
                if (pendingOperation == Operation.INSERT)
                {
                    // A lone insert must cover the whole right side from offset 0; anything else
                    // is an inconsistent state.
                    if (pendingOffset != 0 || pendingLength != rightLength)
                    {
                        throw new InvalidOperationException("Invalid edit script state: " + pendingLength);
                    }

                    return EditScriptResult.REPLACE;
                }

                // A single match covering all of the left side means the two values are identical.
                if (pendingOffset == 0 && pendingLength == leftLength)
                {
                    return EditScriptResult.NO_CHANGE;
                }
            }

            return FlushPending() && delegateScript.OnComplete()
                       ? EditScriptResult.SUCCESS
                       : EditScriptResult.REPLACE;
        }

        /// <summary>
        /// Processes a diff commit operation.
        /// </summary>
        /// <remarks>
        /// This routine handles coalescing diff operations in to larger more coherent hunks.
        /// </remarks>
        /// <param name="operation">The kind of operation.</param>
        /// <param name="offset">The index of the beginning of the hunk being committed.</param>
        /// <param name="length">The number of symbols being committed.</param>
        /// <returns>True if this committing could be processed, else false to bail out of the diff process.</returns>
        private bool Process(Operation operation, int offset, int length)
        {
            // Empty allowances
            if (length <= 0) return true;

            if (pendingOperation != operation)
            {
                // A change of operation type writes out the previous run before the new one
                // starts.
                if (!FlushPending())
                    return false;

                pendingOperation = operation;
                pendingOffset = offset;
                pendingLength = length;
            }
            else
            {
                // An operation of the same kind extends the run. Spans are taken to be contiguous,
                // because the algorithm reports them in order.
                pendingLength = pendingLength + length;
            }

            return true;
        }

        /// <summary>
        /// Flushes the pending operation to the target script.
        /// </summary>
        /// <returns>True or false depending on the result.</returns>
        private bool FlushPending()
        {
            // If there was never a flush, zero counts too!
            neverFlushed = neverFlushed && pendingOperation == Operation.NOOP;

            switch (pendingOperation)
            {
                case Operation.INSERT:
                    return delegateScript.OnInsert(pendingOffset, pendingLength);

                case Operation.MATCH:
                    return delegateScript.OnMatch(pendingOffset, pendingLength);

                default:
                    return true;
            }
        }

        #endregion
    }
}
