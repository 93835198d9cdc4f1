using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// Builds a record by field name.
    /// </summary>
    internal interface IStructuredBuilder
    {
        /// <summary>
        /// Set the values of the named field.
        /// </summary>
        /// <param name="name">the field name</param>
        /// <param name="values">the values</param>
        /// <returns>this instance</returns>
        IStructuredBuilder Set(string name, params object[] values);

        /// <summary>
        /// Set the values of the named field.
        /// </summary>
        /// <param name="name">the field name</param>
        /// <param name="values">a collection of values</param>
        /// <returns>this instance</returns>
        IStructuredBuilder Set(string name, ICollection<object> values);

        /// <summary>
        /// Add values to the named field.
        /// </summary>
        /// <param name="name">the field name</param>
        /// <param name="values">the values</param>
        /// <returns>this instance</returns>
        IStructuredBuilder Add(string name, params object[] values);

        /// <summary>
        /// Add values to the named field.
        /// </summary>
        /// <param name="name">the field name</param>
        /// <param name="values">a collection of values</param>
        /// <returns>this instance</returns>
        IStructuredBuilder Add(string name, ICollection<object> values);

        /// <summary>
        /// Set the value of the named field at an index.
        /// </summary>
        /// <param name="name">the field name</param>
        /// <param name="index">the index</param>
        /// <param name="value">the value</param>
        /// <returns>this instance</returns>
        IStructuredBuilder Set(string name, int index, object value);

        /// <summary>
        /// Build the record.
        /// </summary>
        /// <returns>the new record</returns>
        IRecord Build();
    }
}
