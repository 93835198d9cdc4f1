using EvteNex.ClientInterface.Client.Content.Metadata;
using EvteNex.ClientInterface.Client.Content.Metadata.Record;
using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// The content factory for creating RECORD content and for providing builders,
    /// factories and readers for records.
    /// </summary>
    /// <seealso cref="ContentDatatypes.RecordContent"/>
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be achieved using the RECORD_V2 data type.", false)]
    public interface IRecordFactory
	{
        /// <summary>
        /// <para>
        /// Create a record given the supplied arguments as field values.
        /// </para>
        /// <para>
        /// Creates a new immutable record using the supplied values as
        /// the fields for the record, the value should line up with the
        /// field descriptions in metadata. If a null value is suppled
        /// an empty field will be created, if a non string value is supplied
        /// the String.valueOf method will be invoked to get a string representation.
        /// </para>
        ///
        /// </summary>
        /// <param name="fields">the fields to add to the record</param>
        /// <returns>a new record</returns>
        /// <see cref="IRecordContentBuilder"/>
        IRecord NewRecord(params string[] fields);

        /// <summary>
        ///  <para>
        /// Create a record given the supplied collection of field values.
        /// </para>
        /// <para>
        /// Creates a new immutable record using the supplied values as
        /// the fields for the record, the value should line up with the
        /// field descriptions in metadata. If a null value is supplied
        /// an empty field will be created, if a non string value is supplied
        /// the String.valueOf method will be invoked to get a string representation.
        /// </para>
        /// </summary>
        /// <param name="fields">a collection of field values</param>
        /// <returns>a new record</returns>
        /// <see cref="IRecordContentBuilder"/>
        IRecord NewRecord(ICollection<object> fields);

        /// <summary>
        /// <para>
        /// Create a new record builder that can be used to construct a new immutable {@link IRecord} instance,
        ///
        /// This method can only be used where we have no metadata, the builder methods
        /// {@link IRecordBuilder#add(String...)} or {@link IRecordBuilder#add(java.util.Collection}  must be used to append
        /// full records to record. When Metadata is available use the method {@link #newRecordBuilder(IMRecord)} instead.
        /// </summary>
        /// <returns>a {@link IRecordBuilder} instance</returns>
        IRecordBuilder NewRecordBuilder();

        /// <summary>
        /// <para>
        /// Create a new <code>IRecordStructuredBuilder</code> with field name access.
        /// This record builder is complementary to the immutable RECORD implementation
        /// provided in this API.
        /// </para>
        /// Once the builder has been used to prepare a record is should not be
        /// retained as it can be invalidated by subsequent builder operations.
        /// </summary>
        IRecordStructuredBuilder NewRecordBuilder(IMRecord metadata);

        /// <summary>
        /// <para>
        /// Create a new <code>IRecordStructuredBuilder</code> with field name access designed for
        /// creating delta RECORD topic updates. Field names that are not specified in the resulting
        /// record are considered empty (@EMPTY), non-empty values are treated as update content.
        /// </para>
        /// Once the builder has been used to prepare a record is should not be
        /// retained as it can be invalidated by subsequent builder operations.
        /// </summary>
        /// <param name="metadata">The topic metadata.</param>
        IRecordStructuredBuilder NewDeltaRecordBuilder(IMRecord metadata);
    }
}
