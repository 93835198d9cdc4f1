using System;
using System.Collections.Generic;
namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// <code>IRecordBuilder</code> supports constructing a new <code>IRecord</code>.
    /// </summary>
    /// <seealso cref="IRecord"/>
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be achieved using the RECORD_V2 data type.", false)]
    public interface IRecordBuilder
    {
        /// <summary>
        /// Add a number of fields onto the end of this record.
        /// </summary>
        /// <param name="fields">an array of fields to add</param>
        /// <returns>This instance</returns>
        IRecordBuilder Add(params string[] fields);

        /// <summary>
        /// Add a number of fields onto the end of this record.
        /// </summary>
        /// <param name="fields">a collection of fields to add</param>
        /// <returns>This instance</returns>
        IRecordBuilder Add(ICollection<object> fields);

        /// <summary>
        /// Add a field before this index.
        /// </summary>
        /// <param name="index"> the index to insert at</param>
        /// <param name="field">the value to insert at the this field</param>
        /// <returns>this instance</returns>
        IRecordBuilder Add(int index, string field);

        /// <summary>
        /// Remove a field from this record
        /// </summary>
        /// <param name="index">the field index to remove</param>
        /// <returns>this instance</returns>
        IRecordBuilder Remove(int index);

        /// <summary>
        /// Set the value of a field at this index. The record is first
        /// expanded to the specified size (if it not already that size) and
        /// then the value is inserted at the specified index.
        /// </summary>
        /// <param name="index">the index to update</param>
        /// <param name="field">the new value</param>
        /// <returns>this instance</returns>
        IRecordBuilder Set(int index, string field);

        /// <summary>
        /// Reset the builder back to its initial state
        /// </summary>
        /// <returns>this instance of the builder</returns>
        IRecordBuilder Reset();

        /// <summary>
        /// Build a record once the builder has been setup.
        /// </summary>
        IRecord Build();
    }
}
