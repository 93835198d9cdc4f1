using System;
using System.IO;
using EvteNex.ClientInterface.IO.CBOR;

namespace EvteNex.ClientInterface.Data.Diff.Scripts
{
    /// <summary>
    /// Implements an <see cref="IEditScript"/> that emits its results in CBOR array form.
    /// 
    /// <para>Such an array has a .Count and my have a maximum length, so this script can be told to abort the diffing process if it knows such a maximum size will be exceeded.</para>
    /// </summary>
    internal sealed class CBORScript<TValueImpl> : IEditScript 
        where TValueImpl : Bytes 
    {
        /// <summary>
        /// Handy alias to avoid duplication in code comparing against NO_OFFSET.
        /// </summary>
        private const int NO_OFFSET = -1;

        /// <summary>
        /// The writer we'll being using to write the output CBOR stream.
        /// </summary>
        private readonly CBORWriter writer;

        /// <summary>
        /// The new state.
        /// </summary>
        private readonly TValueImpl newValue;

        /// <summary>
        /// The offset for the start of a span of insertion (if set).
        /// </summary>
        private int insertOffset = NO_OFFSET;

        /// <summary>
        /// The length of a span of insertion (if set).
        /// </summary>
        private int insertLength;

        /// <summary>
        /// The offset for the start of a span of matching (if set).
        /// </summary>
        private int matchOffset = NO_OFFSET;

        /// <summary>
        /// The length of a span of matching (if set).
        /// </summary>
        private int matchLength;

        /// <summary>
        /// How much space we have left to encode before bailing out.
        /// </summary>
        private int spaceBudget;

        /// <summary>
        /// Determines whether the encoding for the given match could be conflated with the given insertion.
        /// 
        /// <para>This is an optimisation heuristic for binary streams, and can loop e.g when matches are just a few octects away from each other, and lots of match spans exist.</para>
        /// </summary>
        /// <param name="matchOffset">The match offset.</param>
        /// <param name="matchLength">The match length.</param>
        /// <param name="insertLength">The insert length.</param>
        /// <returns>True or false depending on whether the match can be conflated with an insertion or not.</returns>
        private static bool ConflatableMatch(int matchOffset, int matchLength, int insertLength)
        {
            // A match costs its encoded offset plus at least one byte for the length.
            int matchSize = CBORWriter.GetEncodedIntegerSize(matchOffset) + 1;

            // A match is folded into the insert when copying its bytes literally costs no more
            // than encoding it as a match.
            return CBORWriter.GetEncodedIntegerSize(matchLength + insertLength) -
                   CBORWriter.GetEncodedIntegerSize(insertLength) + matchLength <= matchSize;
        }

        /// <summary>
        /// Initializes a new <see cref="CBORScript{TValueImpl}"/> instance.
        /// </summary>
        /// <param name="newValue">The state we're computing a delta for. Must not be null.</param>
        /// <param name="outputStream">The destination stream we'll build into. Must not be null.</param>
        public CBORScript(TValueImpl newValue, Stream outputStream)
        {
            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }

            this.newValue = newValue;
            // The delta may use at most as many bytes as the new value itself; beyond that a full
            // value is cheaper.
            spaceBudget = newValue.Length;

            writer = new CBORWriter(outputStream);
        }

        /// <inheritdoc />
        public bool OnMatch(int offset, int length)
        {
            if (matchOffset != NO_OFFSET)
            {
                // Coalesced input never produces two touching matches, so one here means the
                // caller broke the protocol.
                if (matchOffset + matchLength >= offset)
                {
                    throw new InvalidOperationException("Adjacent matches.");
                }

                if (!Flush())
                {
                    return false;
                }
            }
            else if (insertOffset != NO_OFFSET && ConflatableMatch(offset, length, insertLength))
            {
                // If there is an insert in progress, and this match is small
                // continue the insert rather than emitting two small codes.
                insertLength += length;
                return true;
            }

            matchOffset = offset;
            matchLength = length;
            return true;
        }

        /// <inheritdoc />
        public bool OnInsert(int offset, int length)
        {
            if (matchOffset != NO_OFFSET)
            {
                if (ConflatableMatch(matchOffset, matchLength, length))
                {
                    // Handle back to back insert/match/inserts better.
                    matchOffset = NO_OFFSET;

                    if (insertOffset == NO_OFFSET)
                    {
                        // The insert is backdated to cover the matched bytes that come before it
                        // in the new value.
                        insertOffset = offset - matchLength;
                        insertLength = matchLength + length;
                    }
                    else
                    {
                        insertLength += matchLength + length;
                    }

                    return true;
                }

                if (!Flush())
                {
                    return false;
                }
            }

            if (insertOffset == NO_OFFSET)
            {
                insertOffset = offset;
                insertLength = length;
            }
            else
            {
                insertLength += length;
            }

            return true;
        }

        /// <inheritdoc />
        public bool OnComplete()
        {
            bool result = Flush();
            writer.Flush();
            return result;
        }

        /// <summary>
        /// Determines whether it's blown the space budget.
        /// </summary>
        /// <param name="cost">Cost to queue.</param>
        /// <returns>True if blows budget, false if has remaining budget.</returns>
        private bool BlowsBudget(int cost)
        {
            spaceBudget -= cost;
            // The budget is spent as codes are written, and reaching zero or less aborts the
            // delta.
            return spaceBudget <= 0;
        }

        /// <summary>
        /// Writes out any pending insert/match codes.
        /// </summary>
        /// <returns>False if the length of the generated result would exceed the <code>newValue</code> length.</returns>
        private bool Flush()
        {
            // A pending insert is always written before a pending match, matching the order in
            // which they were queued.
            return (insertOffset == NO_OFFSET || WriteInsert()) &&
                   (matchOffset == NO_OFFSET || WriteMatch());
        }

        /// <summary>
        /// Writes any pending insertion.
        /// </summary>
        /// <returns>False if the length of the generated result would exceed the <code>newValue</code> length.</returns>
        private bool WriteInsert()
        {
            // Still need to check size here, since the optimisation to emit the
            // diff incrementally means that we can't check at the start of the
            // diffing process.
            if (BlowsBudget(insertLength + CBORWriter.GetEncodedIntegerSize(insertLength)))
                return false;

            // The insert bytes are copied from the new value at its own offset, so the delta
            // carries literal data.
            writer.Write(newValue.Buffer, newValue.Offset + insertOffset, insertLength);

            insertOffset = NO_OFFSET;
            return true;
        }

        /// <summary>
        /// Writes any pending match.
        /// </summary>
        /// <returns>False if the length of the generated result would exceed the <code>newValue</code> length.</returns>
        private bool WriteMatch()
        {
            // Still need to check size here, since the optimisation to emit the
            // diff incrementally means that we can't check at the start of the
            // diffing process.
            if (BlowsBudget(CBORWriter.GetEncodedIntegerSize(matchOffset) +
                CBORWriter.GetEncodedIntegerSize(matchLength)))
                return false;

            writer.Write((long)matchOffset);
            writer.Write((long)matchLength);

            matchOffset = NO_OFFSET;
            return true;
        }
    }
}
