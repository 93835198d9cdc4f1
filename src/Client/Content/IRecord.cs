using EvteNex.ClientInterface.Client.Content.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// An interface that defines the behavior of a Record.
    ///<para>
    /// A record is a collection of fields whose values can be directly retrieved 
    /// by index.
    /// </para>
    /// </summary>
    /// <remarks>A record might or might not be associated with metadata. In cases
    /// where there is no meta-data associated it is still possible to access the
    /// Topic values in a record using .Net String types </remarks>
    /// <example>
    /// <code>
    ///    IRecord record = createMyRecord();
    ///    string arg0 = record.Get(0); // First field
    ///    string arg1 = record.Get(1); // Second field
    /// </code>
    /// <code>
    ///   foreach (string value in record) 
    ///   {
    ///     Console.WriteLine(value); // Print all topic values
    ///   }
    /// </code>
    /// </example>
    ///  <seealso cref="Metadata.IMRecord"/>
    /// <seealso cref="IRecordBuilder"/>
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be achieved using the RECORD_V2 data type.", false)]
    public interface IRecord : IEnumerable<string>, IEnumerable
    {
        /// <summary>
        /// Get the value for this field. If the value is empty the empty field
        /// value supplied when instantiating this record will be returned.
        /// </summary>
        /// <param name="index">The index of a topic value to retrieve.</param>
        /// <returns>The value of the field at the specified index; if the index is out of range or the arity of the
        /// topic is zero an empty string is returned. </returns>
        string Get(int index);

        /// <summary>
        /// <para>
        /// Get the fields in this record as a an unmodifiable list. The  empty
        /// field value supplied when instantiating this record will be used for
        /// any field values which are empty. Therefore no empty values should be
        /// found in the returned collection.
        /// </para>
        /// <para>If the record has no fields the returned collection will have
        /// zero entries.</para>
        /// </summary>
        /// <returns>an unmodifiable collection of fields.</returns>
        ReadOnlyCollection<string> Fields { get; }

        /// <summary>
        /// Get the number of fields in this record.
        /// </summary>
        /// <returns>number of fields in the record.</returns>
        int Size { get; }

        /// <summary>
        /// Create a new {@link IStructuredReader} instance which can read the
        /// content of this record. Only fields which have named associated with
        /// them in the supplied metadata can be accessed through the returned
        /// reader.
        /// </summary>
        /// <param name="metadata">the metadata for this record.</param>
        /// <returns>a new {@link IStructuredReader} for this record type.</returns>
        IStructuredReader CreateNewReader(IMRecord metadata);

        /// <summary>
        /// <para>
        /// Create a new {@link IStructuredReader} instance which can read the
        /// content of this record. Only fields which have named associated with
        /// them in the supplied metadata can be accessed through the returned
        /// reader.
        /// </para>
        /// <para>
        /// The supplied {@code emptyFieldValue} will be used to substitute empty
        /// field values. If a null empty field value is supplied then no
        /// substitution will be used.
        /// </para>
        /// </summary>
        /// <param name="metadata"> the metadata for this record.</param>
        /// <param name="emptyFieldValue">the value of empty fields.</param>
        /// <returns>a new IStructuredReader for this record type.</returns>
        IStructuredReader CreateNewReader(IMRecord metadata, string emptyFieldValue);
    }
}
