using System;

namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// A <code>IRecordContentReader</code> reads RECORD content a record at a time or a field at a
    /// time. Instances of this class can be obtained by calling
    /// <see cref="IContentFactory.NewReader{TR}"/> with this type.
    /// </summary>
    /// <seealso cref="IRecordContentBuilder"/>
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be achieved using the RECORD_V2 data type.", false)]
    public interface IRecordContentReader : IContentReader
    {
        /// <summary>
        /// Read the next record. The next field read after it is the first field of the record
        /// after this one.
        /// </summary>
        /// <returns>The next record, or null if there are no more records.</returns>
        IRecord NextRecord();

        /// <summary>
        /// Read the next field, going on to the following record after the last field of a record.
        /// </summary>
        /// <returns>The next field, or null if there are no more fields.</returns>
        string NextField();

        /// <summary>
        /// Whether there is a field left to read, in this record or a later one.
        /// </summary>
        /// <returns>true if <see cref="NextField"/> has a field to return.</returns>
        bool HasMoreFields();

        /// <summary>
        /// Whether there is a record left to read.
        /// </summary>
        /// <returns>true if <see cref="NextRecord"/> has a record to return.</returns>
        bool HasMoreRecords();
    }
}
