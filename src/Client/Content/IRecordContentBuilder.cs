using System;
using System.Collections;
using System.Collections.Generic;
namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// A <code>IRecordContentBuilder</code> is capable of constructing RECORD content.
    /// Instances of this class can be obtained by calling the
    /// {@link IRecordContentFactory#newRecordContentBuilder()} method on
    /// the RECORD content factory.
    /// Refer to {@code IRecordContentFactory} for a description of the RECORD
    /// specification.
    /// </summary>
    /// <see cref="ContentDatatypes.RecordContent(). IRecordContentFactory" />
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be achieved using the RECORD_V2 data type.", false)]
    public interface IRecordContentBuilder: IContentBuilder<IRecordContentBuilder>
    {
        /// <summary>
        /// <para>
        /// Add a new record to the end of this content. If this content was
        /// initially empty, then this is the first record added. If this content
        /// was a record list before calling this method, then it will have one
        /// more record.
        /// </para>
        /// <para>
        /// Each field added to this record after calling this method will be
        /// added in order.
        /// </para>
        /// <para>
        /// If this content was a single record, then the method throws an
        /// <code>IOException</code>; The <code>IOException</code> is
        /// not thrown at the time the method is called, but rather when the
        /// content is built using the <code>build()</code> method.
        /// This allows builder methods to be chained.
        /// </para>
        /// </summary>
        /// <param name="fields">the values for the fields in the record</param>
        /// <returns> this instance</returns>
        IRecordContentBuilder PutRecord(params string[] fields);

        /// <summary>
        /// <para>
        /// Add a new record to the end of this content. If this content was
        /// initially empty, then this is the first record added. If this content
        /// was a record list before calling this method, then it will have one
        /// more record.
        /// </para>
        /// <para>
        /// All the fields added to this record as exactly the content of
        /// <code>fields</code> in the same order by the iterator.
        /// </para>
        /// <para>
        /// If this content was a single record, then the method throws an
        /// <code>IOException</code>; The <code>IOException</code> is
        /// not thrown at the time the method is called, but rather when the
        /// content is built using the <code>build()</code> method.
        /// This allows builder methods to be chained.
        /// </para>
        /// </summary>
        /// <param name="fields">a collection of field values</param>
        /// <returns>this instance</returns>
        IRecordContentBuilder PutRecord(ICollection fields);

        /// <summary>
        /// <para>
        /// Add one or more new records to the end of this content. If this content was
        /// initially empty, then this is the first records added. Thus,
        /// adding multiple records will produce a content with a record
        /// list.
        /// </para>
        /// <para>
        /// Regardless of whether the content was empty before calling this
        /// method, this method can be called multiple times, and the records
        /// added will appear in the same logical order they were added.
        /// </para>
        /// </summary>
        /// <param name="records">the records to add</param>
        /// <returns>this instance</returns>
        IRecordContentBuilder PutRecords(params IRecord[] records);

        /// <summary>
        /// <para>
        /// Add one or more new records to the end of this content. If this content was
        /// initially empty, then this is the first records added. Thus,
        /// adding multiple records will produce a content with a record
        /// list.
        /// </para>
        /// <para>
        /// Regardless of whether the content was empty before calling this
        /// method, this method can be called multiple times, and the records
        /// added will appear in the same logical order they were added.
        /// </para>
        /// </summary>
        /// <param name="records">the records to add</param>
        /// <returns>this instance</returns>
        IRecordContentBuilder PutRecords(ICollection<IRecord> records);

        /// <summary>
        /// Add fields to the last record in this content. If RECORD content with
        /// no associated metadata is constructed, then this is the only
        /// way to add fields to the content.
        /// </summary>
        /// <param name="fields">the values of the fields</param>
        /// <returns>this instance</returns>
        IRecordContentBuilder PutFields(params string[] fields);

        /// <summary>
        /// Add fields to the last record in this content. If RECORD content with
        /// no associated metadata is constructed, then this is the only
        /// way to add fields to the content.
        /// </summary>
        /// <param name="fields">a collection of field values</param>
        /// <returns>this instance</returns>
        IRecordContentBuilder PutFields(ICollection<object> fields);
    }
}
