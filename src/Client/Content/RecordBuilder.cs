/*
 * Accumulates field strings in a mutable list that can be appended to, inserted into, replaced or
 * removed by index, then snapshotted into a Record by Build. Null fields are stored as empty
 * strings, and Build may be called repeatedly because each Record copies the list.
 */
namespace EvteNex.ClientInterface.Client.Content
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A builder for fixed-size Field collections
    /// </summary>
#pragma warning disable CS0618 // Retain obsolescence for internal use
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be achieved using the RECORD_V2 data type.", error: false)]
    internal class RecordBuilder : IRecordBuilder
#pragma warning restore CS0618
    {
        private List<string> theFields = new List<string>();

        /// <see cref="IRecordBuilder.Add(string[])"/>
        public IRecordBuilder Add(params string[] fields)
        {
            if (fields != null)
            {
                foreach (var field in fields)
                {
                    theFields.Add(field ?? string.Empty);
                }
            }
            return this;
        }

        /// <see cref="IRecordBuilder.Add(ICollection{object})"/>
        public IRecordBuilder Add(ICollection<object> fields)
        {
            if (fields != null)
            {
                foreach (var field in fields)
                {
                    // Non-string objects are stored through ToString, so 42 becomes "42".
                    theFields.Add(field != null ? field.ToString() : string.Empty);
                }
            }
            return this;
        }

        /// <see cref="IRecordBuilder.Add(int, string)"/>
        public IRecordBuilder Add(int index, string field)
        {
            // Insert accepts indices from 0 to Count inclusive; inserting at Count appends, and
            // later fields shift up by one. Example: [a,c] with Add(1, "b") gives [a,b,c].
            theFields.Insert(index, field ?? string.Empty);
            return this;
        }

        /// <see cref="IRecordBuilder.Remove"/>
        public IRecordBuilder Remove(int index)
        {
            // Removing shifts later fields down, so with [a,b,c] Remove(0) leaves b at index 0.
            theFields.RemoveAt(index);
            return this;
        }

        /// <see cref="IRecordBuilder.Set"/>
        public IRecordBuilder Set(int index, string field)
        {
            try
            {
                if (field != null)
                {
                    // Set only replaces an existing position; an index equal to Count throws
                    // rather than appending.
                    theFields[index] = field;
                }
                else
                {
                    theFields[index] = string.Empty;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                throw;
            }
            return this;
        }

        /// <see cref="IRecordBuilder.Reset"/>
        public IRecordBuilder Reset()
        {
            theFields = new List<string>();
            return this;
        }

        /// <see cref="IRecordBuilder.Build"/>
        public IRecord Build()
        {
            return new Record(theFields);
        }
    }
}
