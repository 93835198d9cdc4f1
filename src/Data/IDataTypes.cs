using System;
using EvteNex.ClientInterface.Data.Binary;
using EvteNex.ClientInterface.Data.JSON;
using EvteNex.ClientInterface.Data.Record;

namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// The standard data types, and look-up of a data type by name or value type.
    /// </summary>
    public interface IDataTypes
    {
        /// <summary>
        /// Gets the JSON data type.
        /// </summary>
        IJSONDataType JSON { get; }

        /// <summary>
        /// Gets the binary data type.
        /// </summary>
        IBinaryDataType Binary { get; }

        /// <summary>
        /// Gets the double-precision floating point data type.
        /// </summary>
        IDataType<double?> DoubleFloat { get; }

        /// <summary>
        /// Gets the 64-bit integer data type.
        /// </summary>
        IDataType<long?> Int64 { get; }

        /// <summary>
        /// Gets the string data type.
        /// </summary>
        IDataType<string> String { get; }

        /// <summary>
        /// Gets the record V2 data type.
        /// </summary>
        IRecordV2DataType RecordV2 { get; }

        /// <summary>
        /// Gets a data type by name.
        /// </summary>
        /// <param name="typeName">The name of the data type.</param>
        /// <returns>The data type.</returns>
        IDataType Get(string typeName);

        /// <summary>
        /// Gets the data type for a value type.
        /// </summary>
        /// <param name="valueType">The value type.</param>
        /// <returns>The data type.</returns>
        IDataType Get(Type valueType);

        /// <summary>
        /// Gets the data type for a value type.
        /// </summary>
        /// <typeparam name="TValue">The value type.</typeparam>
        /// <returns>The data type.</returns>
        IDataType<TValue> Get<TValue>();
    }
}
