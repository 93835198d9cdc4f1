using System;
using System.Threading;
using EvteNex.ClientInterface.Data.Diff.Scripts;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.Data.Diff
{
    /// <summary>
    /// <see cref="IBinaryDiff"/> implementation based on Myer's diff algorithm.
    /// </summary>
    /// <since>5.9</since>
    internal sealed class MyersBinaryDiff : IBinaryDiff
    {
        /// <summary>
        /// Buffers to be re-used to avoid un-wanted garbage.
        /// </summary>
        private sealed class Storage
        {
            /// <summary>
            /// The smallest allowed maximum storage size.
            /// </summary>
            private const int MINIMUM_MAXIMUM_STORAGE_SIZE = 3;

            /// <summary>
            /// The index at which filling starts on initialisation.
            /// </summary>
            private const int INITIAL_FILL_AMOUNT = 3;

            /// <summary>
            /// The room left for a trailing guard.
            /// </summary>
            private const int HEADROOM = 4;

            /// <summary>
            /// Marks an unset forward x-coordinate.
            /// </summary>
            private const int UNSET = -1;

            /// <summary>
            /// What is the upper bound of a valid index (inclusive)?
            /// </summary>
            private readonly int maxD;

            /// <summary>
            /// The internal data storage.
            /// </summary>
            private int[] data;

            /// <summary>
            /// The current writable range of <code>data</code>. This is reset per
            /// execution to avoid a clear operation.
            /// </summary>
            private int used;

            /// <summary>
            /// Stores a pair of x-coordinates per index, index indexes refer to forward
            /// and reverse searches, index 2 to 3 refer to forward and reverse 1
            /// searches, indexes 4 to 7 to forward and reverse 2 searches, and so on.
            /// </summary>
            /// <param name="maximumStorageSize">Maximum allowable storage.</param>
            public Storage(int maximumStorageSize)
            {
                // Storage sizes are counted in ints, so anything below 3 could not hold even the
                // slots for the zero d-path; the check fails fast rather than on a later index.
                if (maximumStorageSize < MINIMUM_MAXIMUM_STORAGE_SIZE)
                {
                    throw new ArgumentOutOfRangeException(
                            "maximumStorageSize",
                            "Maximum storage size must be bigger or equal to 3."
                            );
                }

                // The array starts small and is grown on demand by Ensure, so short diffs never
                // allocate more than a handful of ints.
                data = new int[15];
                // maxD is the largest d-path whose four slots per d, plus the three leading slots,
                // still fit in maximumStorageSize. For example, a size of 43 gives (43 - 3) / 4 =
                // 10.
                maxD = (maximumStorageSize - 3) / 4;
            }

            /// <summary>
            /// Sets the x-coordinate for the specified row <code>k</code> in the
            /// forward search.
            /// </summary>
            /// <param name="index">Start of search.</param>
            /// <param name="value">x-coordinate value.</param>
            public void SetForward(int index, int value)
            {
                // Forward values live at the offset itself and reverse values two slots further
                // on, so both directions for one k share a single block of four ints.
                data[GetIndexOffset(index)] = value;
            }

            /// <summary>
            /// Gets the x-coordinate for the specified row <code>k</code> in the
            /// forward search.
            /// </summary>
            /// <param name="index">Start of search.</param>
            /// <returns>x-coordinate value.</returns>
            public int GetForward(int index)
            {
                return data[GetIndexOffset(index)];
            }

            /// <summary>
            /// Gets the maximum end index of the next forward snake. This is the
            /// greater of the x-coordinates of rows <code>(D - 1, k - 1)</code> and
            /// <code>(D - 1, k + 1)</code> plus one, for the d-path being calculated.
            /// </summary>
            /// <param name="k">Search line.</param>
            /// <returns>x-value plus one.</returns>
            public int GetNextForward(int k)
            {
                // Moving down from diagonal k + 1 keeps x, so one is added to step onto diagonal
                // k; moving right from k - 1 already advances x. Ties prefer the downward move.
                int down = GetForward(k + 1);
                int right = GetForward(k - 1);

                // With UNSET set to -1 on untouched diagonals, an unreached neighbour never wins
                // against a reached one.
                if (down >= right)
                    return down + 1;
                return right;
            }

            /// <summary>
            /// Sets the x-coordinate for the specified row <code>k</code> in the
            /// reverse search.
            /// </summary>
            /// <param name="index">Start of search.</param>
            /// <param name="value">x-coordinate value.</param>
            public void SetReverse(int index, int value)
            {
                // The +2 keeps reverse coordinates out of the forward slots of the same index, so
                // a forward write never overwrites a reverse value.
                data[GetIndexOffset(index) + 2] = value;
            }

            /// <summary>
            /// Gets the x-coordinate for the specified row <code>k</code> in the
            /// reverse search.
            /// </summary>
            /// <param name="index">Start of search.</param>
            /// <returns>x-coordinate value.</returns>
            public int GetReverse(int index)
            {
                return data[GetIndexOffset(index) + 2];
            }

            /// <summary>
            /// Gets the minimum start index of the next reverse snake. This is the
            /// lesser of the x-coordinates of rows <code>(D - 1, k - 1)</code> and
            /// <code>(D - 1, k + 1)</code> minus one, for the d-path being calculated.
            /// </summary>
            /// <param name="k">Search line.</param>
            /// <returns>x-value minus one.</returns>
            public int GetNextReverse(int k)
            {
                // Reverse search tracks minimum x, so unreached diagonals hold int.MaxValue and
                // lose every comparison against a reached one.
                int left = GetReverse(k + 1);
                int up = GetReverse(k - 1);

                // The smaller x wins; stepping up from k - 1 needs one subtracted to land on
                // diagonal k, while moving left from k + 1 already lands there.
                if (left >= up)
                    return up - 1;
                return left;
            }

            /// <summary>
            /// Prepares this instance storage for the diff to come.
            /// </summary>
            /// <param name="d">Starting d-path index.</param>
            public void Initialise(int d)
            {
                // Forward and reverse snakes for d = 0 and d = 1
                Ensure(d);

                // Only slots from index 3 onward are reset; slots 0 to 2 are then written directly
                // for d = 0 by MiddleSnake.
                Fill(INITIAL_FILL_AMOUNT, data);
            }

            /// <summary>
            /// Extends this instance storage to accommodate the diff to come.
            /// </summary>
            /// <param name="d">Current d-path index.</param>
            public void Extend(int d)
            {
                // Growth is refused past maxD, so a caller-supplied storage limit bounds memory
                // even on inputs that would otherwise need deep searches.
                if (d > maxD)
                {
                    throw new ArgumentOutOfRangeException(
                            "d",
                            "d is greater than the maximum allowed d-path of " + maxD
                            );
                }

                // Remember where the previous fill ended so that only the newly exposed slots are
                // reset, not the whole array.
                int start = used;

                Ensure(d);

                // Set up (last, Infinite) and (Infinite, last) for the new d
                Fill(start, data);
            }

            /// <summary>
            /// Ensures this storage can hold enough state for the successive operations.
            /// </summary>
            /// <remarks>This routine only grows in size.</remarks>
            /// <param name="d">The latest d-path</param>
            private void Ensure(int d)
            {
                // d + 1 forwards and reverses
                used = 4 * (d + 1) + 3;

                // We leave room for a trailing guard
                if (data.Length >= used + HEADROOM)
                    return;

                // Doubling the required size gives geometric growth, so repeated Extend calls copy
                // the array only O(log d) times.
                var ndata = new int[used << 1];
                // Existing values must be kept, because the search for d reads the coordinates
                // recorded for d - 1.
                Array.Copy(data, ndata, data.Length);

                data = ndata;
            }

            /// <summary>
            /// Gets the offset for the given index.
            /// </summary>
            /// <param name="index">The index to get.</param>
            /// <returns>The corresponding offset for the given index.</returns>
            private int GetIndexOffset(int index)
            {
                // Convert from arbitrary wire form (-d .. d) to array index form.
              
                if (index >= 0)
                    return index << 2;

                // Negative indexes map to odd-offset slots, interleaving them with non-negative
                // ones. For example, index 1 maps to offset 4 and index -1 maps to offset 3, so
                // the two never collide.
                return (-4 * index) - 1;
            }

            /// <summary>
            /// Fills part of an array of snakes with default values.
            /// </summary>
            /// <param name="offset">Offset to start from.</param>
            /// <param name="result">The array to work on.</param>
            private void Fill(int offset, int[] result)
            {
                // The loop runs into HEADROOM past used, so reads of k ± 1 at the edge of the
                // current d hit a guard value instead of stale data.
                for (int i = offset; i < used + HEADROOM; i += 4)
                {
                    result[i] = UNSET;
                    result[i + 1] = UNSET;
                    // int.MaxValue in reverse slots and -1 in forward slots act as "not reached"
                    // markers that the min and max comparisons always discard.
                    result[i + 2] = int.MaxValue;
                    result[i + 3] = int.MaxValue;
                }
            }
        }

        /// <summary>
        /// Encapsulates the diff execution process.
        /// </summary>
        private sealed class Execution
        {
            /// <summary>
            /// The original/left state.
            /// </summary>
            private readonly byte[] left;

            /// <summary>
            /// The updated/right state.
            /// </summary>
            private readonly byte[] right;

            /// <summary>
            /// The edit script to build.
            /// </summary>
            private readonly CoalescingScript editScript;

            /// <summary>
            /// The diffing worker state.
            /// </summary>
            private readonly Storage storage;

            /// <summary>
            /// Calculates the position in a k-path for a diff of <code>d</code> to
            /// start a greedy search, based on the lengths of the left and right
            /// sequences being diffed.
            /// </summary>
            /// <param name="d">d-path</param>
            /// <param name="length">The length.</param>
            /// <returns>The corner.</returns>
            private static int Corner(int d, int length)
            {
                // Once d exceeds the sequence length, diagonals beyond the edit graph are
                // unreachable, so the range folds back. For example, d = 5 with length 3 gives a
                // corner of 2 * 3 - 5 = 1.
                if (d > length)
                    return (2 * length) - d;

                return d;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Execution"/> class.
            /// </summary>
            /// <param name="left">Left side.</param>
            /// <param name="right">Right side.</param>
            /// <param name="editScript">Coalescing script to target.</param>
            /// <param name="storage">Algorithm workspace.</param>
            public Execution(byte[] left, byte[] right, CoalescingScript editScript,
                Storage storage)
            {
                this.left = left;
                this.right = right;
                this.editScript = editScript;
                this.storage = storage;
            }

            /// <summary>
            /// Diff the specified sub-sections of the sequences.
            /// </summary>
            /// <remarks>
            /// Each operator gets passed the bounds of its span and not explicit
            /// start/end markers. Each operator is responsible for interpreting these
            /// appropriately for the situation.
            /// </remarks>
            /// <param name="leftOffset">Left side offset.</param>
            /// <param name="leftLength">Left side length.</param>
            /// <param name="rightOffset">Right side offset.</param>
            /// <param name="rightLength">Right side length.</param>
            /// <returns>the result of the diff process.</returns>
            public bool Diff(int leftOffset, int leftLength, int rightOffset, int rightLength)
            {
                // This algorithm consists of a chain of pre-diff checks followed by
                // the final middle snake operation.

                int afterPrefix = AfterCommonPrefix(
                        leftOffset,
                        leftLength,
                        rightOffset,
                        rightLength
                        );

                // The suffix search is bounded below by afterPrefix, so prefix and suffix never
                // claim the same bytes.
                int beforeSuffix = BeforeCommonSuffix(
                        leftOffset,
                        leftLength,
                        rightOffset,
                        rightLength,
                        afterPrefix
                        );

                // This converts the left-side suffix start into the matching right-side position.
                // For example, left length 10, right length 12 and beforeSuffix 7 give 9.
                int commonSuffixOffset = beforeSuffix + rightLength - leftLength;

                // The common prefix has to be reported before any edit, because the scripts expect
                // operations in left-to-right order.
                if (!editScript.OnMatch(leftOffset, afterPrefix))
                    return false;

                bool success;
                // When nothing is left on the left side between prefix and suffix, the remaining
                // right bytes can only be an insertion.
                if (afterPrefix == beforeSuffix)
                {
                    // Both have matching prefixes + suffixes => insert.
                    success = editScript.OnInsert(rightOffset + afterPrefix,
                        commonSuffixOffset - afterPrefix);
                }
                else if (afterPrefix == commonSuffixOffset)
                {
                    // Both have matching prefixes => delete only.
                    success = editScript.OnDelete();
                }
                else
                {
                    // Best efforts.
                    success = MiddleSnake(
                            leftOffset + afterPrefix,
                            beforeSuffix - afterPrefix,
                            rightOffset + afterPrefix,
                            commonSuffixOffset - afterPrefix,
                            BAIL_OUT_FACTOR
                            );
                }

                // Trailing match completes algorithm.
                return success &&
                    editScript.OnMatch(leftOffset + beforeSuffix, leftLength - beforeSuffix);
            }

            /// <summary>
            /// Diffs two specified sequences using the Myers Middle Snake algorithm.
            /// </summary>
            /// <remarks>
            /// Based on Appendix B of the Myers diff paper (check out the
            /// image below)
            /// </remarks>
            /// <param name="leftOffset">Left side offset.</param>
            /// <param name="leftLength">Left side length.</param>
            /// <param name="rightOffset">Right side offset.</param>
            /// <param name="rightLength">Right side length.</param>
            /// <param name="initialLimit">Initial bail out length.</param>
            /// <returns>True or false depending on success.</returns>
            private bool MiddleSnake(int leftOffset, int leftLength, int rightOffset, int rightLength, int initialLimit)
            {
                // These are shared by both inner loops and are reassigned on every iteration.
                int d, x, y;

                // delta is the difference between the current sequence sizes. It also
                // denotes the difference in coordinate line that determines an
                // overlap. The latter is useful to know whether we should look to
                // forward or reverse searching.
                int sides = leftLength + rightLength;
                // The parity of delta decides which search can detect the overlap first, as in the
                // paper.
                int delta = leftLength - rightLength;

                // Determine whether searches should meet "ahead" or "behind".
                bool reverseAhead = (delta & 0x1) != 0;
                
                // The limit is mutable because slow progress lowers it, which brings on an earlier
                // bail out.
                var limit = initialLimit;

                // Start with room for d = 1. Each pass of the outer loop then extends the storage
                // by one d.
                storage.Initialise(1);

                // The arrays use wire numbering: 0 to d
                // For example, the arrays contain the maximum end positions of each
                // search for the current d-path being considered in the "ahead"
                // direction.

                storage.SetForward(0, 0);
                // The reverse search starts from the far corner, so its x begins at the full left
                // length.
                storage.SetReverse(0, leftLength);

                // As per the paper, Myers works towards a general goal of looking for a
                // maximum end position in the forward direction (x) or minimum start
                // position in the reverse direction (x), at the same point
                // (k) in each edit-graph. Once these points meet, it is said that a
                // "middle snake" has been detected, and more importantly, an optimal
                // d-path to the snake can be constructed from the previous positions
                // for the search directions.
                //
                // The simplest possible diff is sequences "a" and "b", shown below,
                // which require only one operation to a-path to transform and complete
                // the diff.
                //
                // a  -     ->  b
                //
                // a
                //  +-----+-----+
                //  |     |     |
                //  |     |     |
                // -+-----+-----+-
                //  |     |     |
                //  |     |     |
                //  +-----+-----+
                //                b
                //
                // Another simple use-case having "ab" and "axb" as input.
                //                x
                //  a  -  xb  ->  a
                //                b
                //                x
                //                b
                //                a
                //
                // a
                //  +-----+-----+-----+
                //  |    1|    1|    1|  Vertical
                //  |     |     |    1|
                // -+-----+-----+-----+-
                //  |     |     |    1|  Horizontal
                //  |     |     |    1|
                //  +-----+-----+-----+

                // d represents the number of operations required to transform the
                // earlier state of a-path to the current state. Additions to this value
                // (for d between 0 and 1, inclusive, below) must be half the increment
                // to result in a d = 1. This depends on the results of forward and
                // reverse search overlapping in the middle.

                for (d = 1; d <= sides / 2 + 1; d++)
                {
                    // Extend throws once d passes the storage maximum, so storage size also caps
                    // search depth.
                    storage.Extend(d);

                    int forwardsCorner = Corner(d, leftLength);
                    int reverseCorner = Corner(d, rightLength);

                    // How about a little inlining and a splash of modify-first and a
                    // good dash of single-action so no unnecessary work is done at the
                    // expense of clarity.

                    for (int k = -forwardsCorner; k <= reverseCorner; k += 2)
                    {
                        // x is the furthest reach on diagonal k before the snake; adding the
                        // common run gives the end of the snake.
                        x = storage.GetNextForward(k); // Length of left-hand
                        y = x + AfterCommonPrefix(
                                leftOffset + x,
                                leftLength - x,
                                rightOffset + x + k,
                                rightLength - k - x
                                );

                        // With odd delta only the forward pass can meet a reverse path of the same
                        // d - 1, so the overlap is tested here.
                        if (reverseAhead)
                        {
                            // This guards that diagonal k + delta was actually filled by the
                            // previous reverse pass.
                            if (Math.Abs(k + delta) <= d - 1)
                            {
                                if (y >= storage.GetReverse(k + delta))
                                {
                                    // The forward endpoint has passed the reverse start on the
                                    // same diagonal, so this snake links optimal halves.
                                    return Recurse(
                                            leftOffset,
                                            leftLength,
                                            rightOffset,
                                            rightLength,
                                            x,
                                            y,
                                            k
                                            );
                                }
                            }
                        }

                        // The forward end is recorded only when there is no overlap; otherwise
                        // control has already returned.
                        storage.SetForward(k, y);
                    }

                    // Reverse search
                    for (int k = -reverseCorner; k <= forwardsCorner; k += 2)
                    {
                        x = storage.GetNextReverse(k);
                        // Reverse diagonals are shifted by delta so both searches index one shared
                        // coordinate frame.
                        y = k - delta;
                        int snakeStart = BeforeCommonSuffix(
                                leftOffset,
                                x,
                                rightOffset,
                                y + x,
                                0
                                );

                        // With even delta the overlap can only show up on the reverse pass.
                        if (!reverseAhead)
                        {
                            if (Math.Abs(y) <= d)
                            {
                                if (snakeStart <= storage.GetForward(y))
                                {
                                    // The snake runs from snakeStart to x on diagonal y, so the
                                    // two halves split around it.
                                    return Recurse(
                                            leftOffset,
                                            leftLength,
                                            rightOffset,
                                            rightLength,
                                            snakeStart,
                                            x,
                                            y
                                            );
                                }
                            }
                        }

                        storage.SetReverse(k, snakeStart);
                    }

                    // Every 64 d-paths the search checks its progress. If progress is poor the
                    // bail out limit tightens by 48, so hopeless diffs stop sooner.
                    if ((d & 0x3F) == 0 && SlowProgress(
                                leftLength,
                                rightLength,
                                forwardsCorner,
                                reverseCorner,
                                d
                                ))
                    {
                        // Progress is slow, so lower the limit.
                        limit = limit - 48;
                    }
                    else if (d > Math.Max(4, limit))
                    {
                        // Clearly nothing will come out of a diff in reasonable time.
                        return Bail(
                                leftOffset,
                                leftLength,
                                rightOffset,
                                rightLength,
                                forwardsCorner,
                                reverseCorner,
                                limit / 2
                                );
                    }
                }

                // Should never get here.
                throw new InvalidOperationException("Myers BinaryDiff reached an invalid code path.");
            }
            /// <summary>
            /// Determines whether progress in narrowing the diff seems slow.
            /// </summary>
            /// <remarks>
            /// This is a speculative classification of seem slow, and could be wrong...
            /// but that's no reason not to try.
            /// </remarks>
            /// <param name="leftLength">Length of left operand.</param>
            /// <param name="rightLength">Length of right operand.</param>
            /// <param name="leftCorner">Corner on the left operand.</param>
            /// <param name="rightCorner">Corner on the right operand.</param>
            /// <param name="d">Current d-path.</param>
            /// <returns>True if appears to be slow, else false.</returns>
            private bool SlowProgress(int leftLength, int rightLength, int leftCorner, int rightCorner, int d)
            {
                int xForward, yForward;
                BestForward(leftLength, rightLength, leftCorner, rightCorner, out xForward, out yForward);

                int xReverse, yReverse;
                BestReverse(leftLength, rightLength, leftCorner, rightCorner, out xReverse, out yReverse);

                // fd is the distance covered from the start and bd is the distance covered back
                // from the end.
                var fd = xForward + yForward;
                var bd = (leftLength + rightLength) - (xReverse + yReverse);

                // Progress counts as slow when the combined reach grows slower than d^1.5. For
                // example, at d = 64 that means under 512 positions.
                return (fd + bd) < (int) Math.Sqrt(d) * d;
            }

            /// <summary>
            /// Determines the best forward coordinates.
            /// </summary>
            /// <param name="leftLength">Length of left operand.</param>
            /// <param name="rightLength">Length of right operand.</param>
            /// <param name="leftCorner">Corner on the left operand.</param>
            /// <param name="rightCorner">Corner on the right operand.</param>
            /// <param name="xForward">The forwards x value.</param>
            /// <param name="yForward">The forwards y value.</param>
            private void BestForward(int leftLength, int rightLength, int leftCorner, int rightCorner, out int xForward, out int yForward)
            {
                xForward = 0;
                yForward = 0;

                for (int k = -leftCorner; k <= rightCorner; k += 2)
                {
                    // Forward coordinates are clamped to the sub-grid, because guard values or
                    // overshoot may lie outside it.
                    int fx = Math.Min( Math.Min(storage.GetForward(k), leftLength), rightLength - k);
                    int fy = fx + k;
                    
                    if (fx + fy > xForward + yForward)
                    {
                        xForward = fx;
                        yForward = fy;
                    }
                }
            }
            /// <summary>
            /// Determines the best reverse coordinates
            /// </summary>
            /// <param name="leftLength">Length of left operand.</param>
            /// <param name="rightLength">Length of right operand.</param>
            /// <param name="leftCorner">Corner on the left operand.</param>
            /// <param name="rightCorner">Corner on the right operand.</param>
            /// <param name="xReverse">The reverse x value.</param>
            /// <param name="yReverse">The reverse y value.</param>
            private void BestReverse(int leftLength, int rightLength, int leftCorner, int rightCorner, out int xReverse, out int yReverse)
            {
                xReverse = leftLength;
                yReverse = rightLength;

                for (int k = -rightCorner; k <= leftCorner; k += 2)
                {
                    // rk turns a reverse diagonal into x-y frame coordinates using this
                    // sub-problem's delta.
                    int rk = k - (leftLength - rightLength);
                    // Clamping to 0 and to -rk keeps the point inside the grid even when the slot
                    // still holds int.MaxValue.
                    var rx = Math.Max(Math.Max(storage.GetReverse(k), 0), -rk);
                    var ry = rx + rk;

                    if (rx + ry < xReverse + yReverse)
                    {
                        xReverse = rx;
                        yReverse = ry;
                    }
                }
            }

            /// <summary>
            /// Performs the necessary recursion now that the middle snake has been detected.
            /// </summary>
            /// <param name="leftOffset">The left sequence offset.</param>
            /// <param name="leftLength">The left sequence length.</param>
            /// <param name="rightOffset">The right sequence offset.</param>
            /// <param name="rightLength">The right sequence length.</param>
            /// <param name="snakeStart">Where the snake starts in the left and right sub-sequences.</param>
            /// <param name="snakeEnd">Where the snake ends in the left and right sub-sequences.</param>
            /// <param name="k">The line intersection where the middle snake was found</param>
            /// <returns>True or false depending on success.</returns>
            private bool Recurse(int leftOffset, int leftLength, int rightOffset, int rightLength, int snakeStart, int snakeEnd,
                int k)
            {
                // The halves are recursed without redoing prefix or suffix work, because the
                // snake's edges already differ from their neighbours.
                return DiffNoPrefix(leftOffset, snakeStart, rightOffset, snakeStart + k) &&
                       editScript.OnMatch(leftOffset + snakeStart, snakeEnd - snakeStart) &&
                       DiffNoSuffix(leftOffset + snakeEnd, leftLength - snakeEnd,
                           rightOffset + snakeEnd + k, rightLength - snakeEnd - k);
            }

            /// <summary>
            /// Attempts to find a solution by finding the best candidate midpoint and recursing on the front and back halves.
            /// </summary>
            /// <param name="leftOffset">The left sequence offset.</param>
            /// <param name="leftLength">The left sequence length.</param>
            /// <param name="rightOffset">The right sequence offset.</param>
            /// <param name="rightLength">The right sequence length.</param>
            /// <param name="leftCorner">Corner for left.</param>
            /// <param name="rightCorner">Corner for right.</param>
            /// <param name="limit"> The amount to use when diffing the sub-sequence.</param>
            /// <returns>True or false depending on success.</returns>
            private bool Bail(int leftOffset, int leftLength, int rightOffset, int rightLength, int leftCorner, int rightCorner, int limit)
            {
                int xForward, yForward;
                BestForward(leftLength, rightLength, leftCorner, rightCorner, out xForward, out yForward);
                int xReverse, yReverse;
                BestReverse(leftLength, rightLength, leftCorner, rightCorner, out xReverse, out yReverse);

                // There is no proper middle snake, check for diagonal attack.
                if (xForward >= xReverse || yForward >= yReverse)
                {
                    // The side that has travelled further supplies the split point.
                    bool forwards = leftLength + rightLength - xReverse - yReverse > xForward + yForward;
                    return SplitDiff(
                            leftOffset,
                            forwards ? xReverse : xForward,
                            leftLength,
                            rightOffset,
                            forwards ? yReverse : yForward,
                            rightLength
                            );
                }

                // Meet "behind", a limited search of the entire segment.
                return DiffNoPrefix(
                        leftOffset,
                        xForward,
                        rightOffset,
                        yForward
                        ) &&
                    BoundedDiff(
                        leftOffset + xForward,
                        xReverse - xForward,
                        rightOffset + yForward,
                        yReverse - yForward,
                        leftLength,
                        rightLength,
                        limit
                        ) &&
                    DiffNoSuffix(
                        leftOffset + xReverse,
                        leftLength - xReverse,
                        rightOffset + yReverse,
                        rightLength - yReverse
                        );
            }
            /// <summary>
            /// Performs a run-away Myers binary diff on the given sub-sequences. This routine will recurse if it detects the problem isn't reasonably bounded.
            /// 
            /// <para>At the top level of recursion this routine will perform a complete master-sequence diff, with no limit on runaway diffs. A final fallback replace operation is ensured by the script, so nothing untoward will happen.</para>
            /// </summary>
            /// <remarks>
            /// This algorithm is very similar to Diff(), but tolerates the middle snake running away using the value of limit to determine bounds.
            /// </remarks>
            /// <param name="leftOffset">The left sequence offset.</param>
            /// <param name="leftLength">The left sequence length.</param>
            /// <param name="rightOffset">The right sequence offset.</param>
            /// <param name="rightLength">The right sequence length.</param>
            /// <param name="totalLeftLength">The original left sequence length.</param>
            /// <param name="totalRightLength">The original right sequence length.</param>
            /// <param name="limit">The diff running bounds.</param>
            /// <returns>True or false depending on success.</returns>
            private bool BoundedDiff(int leftOffset, int leftLength, int rightOffset, int rightLength, int totalLeftLength,
                                     int totalRightLength, int limit)
            {
                // The products are taken in long because two int lengths can overflow an int when
                // multiplied.
                var ret = (long) leftLength*rightLength;
                var both = (long) totalLeftLength*totalRightLength;
                // A sub-grid of at least 2^24 cells plus half of the whole grid is split in half
                // rather than searched, which caps the work done per search.
                var bail = 16777216L + (both/2);

                return ret >= bail
                           ? SplitDiff(
                                 leftOffset,
                                 leftLength/2,
                                 leftLength,
                                 rightOffset,
                                 rightLength/2,
                                 rightLength,
                                 limit
                                 )
                           : MiddleSnake(
                                 leftOffset,
                                 leftLength,
                                 rightOffset,
                                 rightLength,
                                 limit
                                 );
            }

            /// <summary>
            /// Performs the diffing operation on either side of a split in a sequence.
            /// </summary>
            /// <remarks>
            /// The action of this routine depends on the caller's calculation of the split in the left and right sub-sequences.
            /// </remarks>
            /// <param name="leftOffset">The left sequence offset.</param>
            /// <param name="n1">Length to match from the offset.</param>
            /// <param name="n2">Total length.</param>
            /// <param name="rightOffset">The right sequence offset.</param>
            /// <param name="m1">Length to match from the offset.</param>
            /// <param name="m2">Total length.</param>
            /// <returns></returns>
            private bool SplitDiff(int leftOffset, int n1, int n2, int rightOffset, int m1, int m2)
            {
                // The prefix call handles the head, keeping its common suffix; the suffix call
                // handles the tail, keeping its common prefix.
                return DiffNoPrefix(leftOffset, n1, rightOffset, m1)
                       && DiffNoSuffix(leftOffset + n1, n2 - n1, rightOffset + m1, m2 - m1);
            }

            /// <summary>
            /// Performs the diffing operation on either side of a split in a sequence.
            /// </summary>
            /// <remarks>
            /// This routine propagates the diff execution bounds across the split sequences.
            /// </remarks>
            /// <param name="leftOffset">The left sequence offset.</param>
            /// <param name="n1">Length to match from the offset.</param>
            /// <param name="n2">Total length.</param>
            /// <param name="rightOffset">The right sequence offset.</param>
            /// <param name="m1">Length to match from the offset.</param>
            /// <param name="m2">Total length.</param>
            /// <param name="limit">The amount to use when diffing the sub-sequence.</param>
            /// <returns></returns>
            private bool SplitDiff(int leftOffset, int n1, int n2, int rightOffset, int m1, int m2, int limit)
            {
                return DiffNoPrefix(leftOffset, n1, rightOffset, m1, limit)
                       && DiffNoSuffix(leftOffset + n1, n2 - n1, rightOffset + m1, m2 - m1, limit);
            }

            /// <summary>
            /// Gets the length of the prefix match between two sequences, starting at the given offsets and confined within the given lengths.
            /// </summary>
            /// <param name="leftOffset">The left sequence offset.</param>
            /// <param name="leftLength">The left sequence length.</param>
            /// <param name="rightOffset">The right sequence offset.</param>
            /// <param name="rightLength">The right sequence length.</param>
            /// <returns>The length of the common prefix.</returns>
            private int AfterCommonPrefix(int leftOffset, int leftLength, int rightOffset, int rightLength)
            {
                int minLength = Math.Min(leftLength, rightLength);

                for (int i = 0; i < minLength; i++)
                {
                    if (left[leftOffset + i] != right[rightOffset + i])
                        return i;
                }

                // The Max keeps a negative length from producing a negative prefix.
                return Math.Max(0, minLength);
            }

            /// <summary>
            /// Gets the index of the suffix match between two sequences, ending at the given offsets and confined within the given lengths.
            /// 
            /// <para>The result is clamped to remain greater than or equal to <code>limit</code>.</para>
            /// </summary>
            /// <param name="leftOffset"></param>
            /// <param name="leftLength"></param>
            /// <param name="rightOffset"></param>
            /// <param name="rightLength"></param>
            /// <param name="limit"></param>
            /// <returns></returns>
            private int BeforeCommonSuffix(int leftOffset, int leftLength, int rightOffset, int rightLength, int limit)
            {
                // Ensure we won't end up checking stuff outside of the limit
                int leftGap = Math.Max(0, leftLength - rightLength);
                // The scan stops at limit plus any extra left length, so the index on the right
                // side never goes below its offset.
                int boundary = leftGap + limit;

                for (int i = leftLength; i > boundary; i--)
                {
                    // The right index is aligned to the end of the right span. For example, equal
                    // lengths compare element i - 1 on both sides.
                    if (left[leftOffset + i - 1] != right[rightOffset + i + rightLength - leftLength - 1])
                        return i;
                }

                // If the whole scanned range matches, the result is the boundary, capped at
                // leftLength.
                return Math.Min(leftLength, boundary);
            }

            /// <summary>
            /// Called on a Diff failure.  This will look for common (suffix/prefix)
            /// and then do a replace.
            /// </summary>
            /// <param name="leftOffset">The left sequence offset.</param>
            /// <param name="leftLength">The left sequence length.</param>
            /// <param name="rightOffset">The right sequence offset.</param>
            /// <param name="rightLength">The right sequence length.</param>
            /// <returns>True or false depending on success.</returns>
            private bool DiffNoPrefix(int leftOffset, int leftLength, int rightOffset, int rightLength)
            {
                return DiffNoPrefix(leftOffset, leftLength, rightOffset, rightLength, BAIL_OUT_FACTOR);
            }

            /// <summary>
            /// Called on a Diff failure.  This will look for common (suffix/prefix)
            /// and then do a [bounded] replace.
            /// </summary>
            /// <param name="leftOffset">The left sequence offset.</param>
            /// <param name="leftLength">The left sequence length.</param>
            /// <param name="rightOffset">The right sequence offset.</param>
            /// <param name="rightLength">The right sequence length.</param>
            /// <param name="limit">The amount to use when diffing the sub-sequence.</param>
            /// <returns>True or false depending on success.</returns>
            private bool DiffNoPrefix(int leftOffset, int leftLength, int rightOffset, int rightLength, int limit)
            {
                int beforeSuffix = BeforeCommonSuffix(
                    leftOffset,
                    leftLength,
                    rightOffset,
                    rightLength,
                    0);

                int insertLength = beforeSuffix + rightLength - leftLength;
                bool success;

                // When the whole left span is common suffix, the remaining right bytes are
                // inserted in front of it.
                if (beforeSuffix == 0)
                {
                    success = editScript.OnInsert(rightOffset, insertLength);
                }
                else if (insertLength == 0)
                {
                    success = editScript.OnDelete();
                }
                else
                {
                    success = MiddleSnake(
                        leftOffset,
                        beforeSuffix,
                        rightOffset,
                        insertLength,
                        limit);
                }

                // The common suffix is reported last, keeping operations in left-to-right order.
                return success && editScript.OnMatch(leftOffset + beforeSuffix, leftLength - beforeSuffix);
            }

            /// <summary>
            /// Performs the diffing operation on the corresponding suffix the given sub-sequences.
            /// </summary>
            /// <param name="leftOffset">The left sequence offset.</param>
            /// <param name="leftLength">The left sequence length.</param>
            /// <param name="rightOffset">The right sequence offset.</param>
            /// <param name="rightLength">The right sequence length.</param>
            /// <returns></returns>
            private bool DiffNoSuffix(int leftOffset, int leftLength, int rightOffset, int rightLength)
            {
                return DiffNoSuffix(leftOffset, leftLength, rightOffset, rightLength, BAIL_OUT_FACTOR);
            }
            /// <summary>
            /// Performs the diffing operation on the corresponding suffix the given sub-sequences.
            /// </summary>
            /// <param name="leftOffset">The left sequence offset.</param>
            /// <param name="leftLength">The left sequence length.</param>
            /// <param name="rightOffset">The right sequence offset.</param>
            /// <param name="rightLength">The right sequence length.</param>
            /// <param name="limit">The amount to use when diffing the sub-sequence.</param>
            /// <returns></returns>
            private bool DiffNoSuffix(int leftOffset, int leftLength, int rightOffset, int rightLength, int limit)
            {
                // The name aside, this is the length of the common prefix, which is reported
                // first.
                var beforePrefix = AfterCommonPrefix(leftOffset, leftLength, rightOffset, rightLength);
                if (!editScript.OnMatch(leftOffset, beforePrefix))
                    return false;

                // A fully consumed left side means an insert, a fully consumed right side means a
                // delete, and anything else needs a search.
                return beforePrefix == leftLength
                           ? editScript.OnInsert(rightOffset + beforePrefix, rightLength - beforePrefix)
                           : beforePrefix == rightLength
                                 ? editScript.OnDelete()
                                 : MiddleSnake(leftOffset + beforePrefix, leftLength - beforePrefix,
                                     rightOffset + beforePrefix, rightLength - beforePrefix, limit);
            }
        }

        /// <summary>
        /// Used to separate the lowest bail out threshold to between producing minimal diffs and large, but quick diffs.
        /// </summary>
        private static readonly int BAIL_OUT_FACTOR = 10000;
        /// <summary>
        /// This value is stored by the constructor, but diffs read the static BAIL_OUT_FACTOR.
        /// </summary>
        private readonly int bailOutFactor;

        /// <summary>
        /// Algorithm work storage stored in thread local storage.
        /// </summary>
        private static readonly ThreadLocal<MyersBinaryDiff> THREAD_LOCAL =
            new ThreadLocal<MyersBinaryDiff>(
                () => new MyersBinaryDiff(int.MaxValue, BAIL_OUT_FACTOR)
                );

        /// <summary>
        /// Gets the algorithm instance to use for this thread.
        /// </summary>
        public static IBinaryDiff Instance
        {
            // Each thread gets its own instance because Storage is mutable and reused between
            // diffs.
            get { return THREAD_LOCAL.Value; }
        }


        private readonly Storage storage;

        public MyersBinaryDiff(int maximumStorageSize, int bailOutFactor)
        {
            this.bailOutFactor = bailOutFactor;
            storage = new Storage(maximumStorageSize);
        }

        /// <inheritdoc />
        public EditScriptResult Diff(byte[] left, int leftOffset, int leftLength, byte[] right, int rightOffset,
            int rightLength, IEditScript editScript)
        {
            if (editScript == null)
            {
                throw new ArgumentNullException("editScript");
            }

            // Preconditions that the source streams are valid
            left.CheckBounds(leftOffset, leftLength);
            right.CheckBounds(rightOffset, rightLength);

            // The coalescing wrapper rebases offsets so that the delegate sees positions relative
            // to each span's start.
            var coalescingScript = new CoalescingScript(leftOffset, rightOffset, editScript);
            Execution operation = new Execution(left, right, coalescingScript, storage);

            // A false return means some script step refused to continue, and the caller is told to
            // send a full replacement.
            if (!operation.Diff(leftOffset, leftLength, rightOffset, rightLength))
                return EditScriptResult.REPLACE;

            return coalescingScript.OnComplete(leftLength, rightLength);
        }
    }
}
