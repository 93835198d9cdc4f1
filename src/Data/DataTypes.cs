/*
 * Holds one instance of each of six built-in data types, created by field initializers, and looks
 * them up either by name or by .NET value type. The constructor indexes them by TypeName, so two
 * types reporting the same name would make construction throw. Lookup by type walks a fixed order
 * of checks and returns the first match. The typed properties return the same shared instances
 * that the lookups do.
 */
using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Data.Binary;
using EvteNex.ClientInterface.Data.JSON;
using EvteNex.ClientInterface.Data.Primitive;
using EvteNex.ClientInterface.Data.Record;

namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// Provides the default implementation for the <see cref="IDataTypes"/>.
    /// </summary>
    internal sealed class DataTypes : IDataTypes
    {
        /// <summary>
        /// The registered data types.
        /// </summary>
        private readonly Dictionary<string, IDataType> data_types;

        /// <summary>
        /// The binary data type.
        /// </summary>
        private readonly IBinaryDataType binary_data_type =
            new BinaryDataType();

        /// <summary>
        /// The JSON data type.
        /// </summary>
        private readonly IJSONDataType json_data_type =
            new JSONDataType();

        /// <summary>
        /// The double floating point data type.
        /// </summary>
        private readonly IDataType<double?> double_data_type =
            new DoubleDataType();

        /// <summary>
        /// The int64 data type.
        /// </summary>
        private readonly IDataType<long?> int64_data_type =
            new Int64DataType();

        /// <summary>
        /// The string data type.
        /// </summary>
        private readonly IDataType<string> string_data_type =
            new StringDataType();

        /// <summary>
        /// The record V2 data type.
        /// </summary>
        private readonly IRecordV2DataType record_data_type =
            new RecordV2DataType();

        /// <summary>
        /// Constructor.
        /// </summary>
        public DataTypes()
        {
            // The collection initializer calls Add, so names must be distinct; the default string
            // comparer makes lookups in Get by name case-sensitive.
            data_types = new Dictionary<string, IDataType>()
            {
                { binary_data_type.TypeName, this.binary_data_type },
                { json_data_type.TypeName, this.json_data_type },
                { double_data_type.TypeName, this.double_data_type },
                { int64_data_type.TypeName, this.int64_data_type },
                { string_data_type.TypeName, this.string_data_type },
                { record_data_type.TypeName, this.record_data_type },
            };
        }

        /// <inheritdoc/>
        public IJSONDataType JSON
        {
            get { return json_data_type; }
        }

        /// <inheritdoc/>
        public IBinaryDataType Binary
        {
            get { return binary_data_type; }
        }

        /// <inheritdoc/>
        public IDataType<double?> DoubleFloat
        {
            get { return double_data_type; }
        }

        /// <inheritdoc/>
        public IDataType<long?> Int64
        {
            get { return int64_data_type; }
        }

        /// <inheritdoc/>
        public IDataType<string> String
        {
            get { return string_data_type; }
        }

        /// <inheritdoc/>
        public IRecordV2DataType RecordV2
        {
            get { return record_data_type; }
        }

        /// <inheritdoc/>
        public IDataType Get(string typeName)
        {
            IDataType result;
            // An unknown name throws ArgumentException rather than returning null.
            if (!data_types.TryGetValue(typeName, out result))
            {
                throw new ArgumentException(
                    "Unknown data type: " + typeName + ".", "typeName");
            }
            return result;
        }

        /// <inheritdoc/>
        public IDataType Get(Type valueType)
        {
            // Only the bare IBytes and IInternalBytes interfaces are matched exactly here. A type
            // that merely implements IBytes is not caught and must match one of the checks below.
            if (typeof(IBytes) == valueType || typeof(IInternalBytes) == valueType)
            {
                return binary_data_type;
            }

            // Order matters: the first assignable interface wins. A type implementing several of
            // IJSON, IBinary and IRecordV2 gets the earliest one in this sequence.
            if (typeof(IJSON).IsAssignableFrom(valueType))
            {
                return json_data_type;
            }

            if (typeof(IBinary).IsAssignableFrom(valueType))
            {
                return binary_data_type;
            }

            if (typeof(IRecordV2).IsAssignableFrom(valueType))
            {
                return record_data_type;
            }

            // Reflection treats Nullable of double as assignable from double, so both double and
            // double? reach the double type; long and long? behave the same way below.
            if (typeof(double?).IsAssignableFrom(valueType))
            {
                return double_data_type;
            }

            if (typeof(long?).IsAssignableFrom(valueType))
            {
                return int64_data_type;
            }

            // string is sealed, so only string itself matches; anything else, object included,
            // falls through to the exception.
            if (typeof(string).IsAssignableFrom(valueType))
            {
                return string_data_type;
            }

            throw new ArgumentException("No data type for " + valueType, "valueType");
        }

        /// <inheritdoc/>
        public IDataType<TValue> Get<TValue>()
        {
            // The cast throws InvalidCastException when the matched data type is not an IDataType
            // of TValue.
            return (IDataType<TValue>)Get(typeof(TValue));
        }
    }
}
