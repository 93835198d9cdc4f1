/*
 * Picks the concrete value type behind a data type name and builds a time series event data type
 * around the matching built-in data type. The name is matched after the event prefix is removed,
 * so an event type and its value type give the same result. Names not in the list fall back to
 * binary.
 */
using System;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Data.Binary;
using EvteNex.ClientInterface.Data.Record;
using EvteNex.ClientInterface.Data.JSON;

namespace EvteNex.ClientInterface.TimeSeries.Data
{
    /// <summary>
    /// Factory for TimeSeries event data types
    /// </summary>
    internal static class TimeSeriesEventDataTypeFactory
    {
        private const string TIMESERIES_EVENT_PREFIX = "timeseriesevent-";

        /// <summary>
        /// Constructs a time series event data type from the given <see cref="IDataType"/>
        /// </summary>
        public static IDataType Create(IDataType valueDataType)
        {
            if (valueDataType == null)
            {
                throw new ArgumentNullException(nameof(valueDataType));
            }

            // Replace removes the prefix wherever it occurs; for example, "timeseriesevent-json"
            // becomes "json", which selects IJSON.
            string valueTypeName = valueDataType.TypeName.Replace(TIMESERIES_EVENT_PREFIX, string.Empty);
            switch (valueTypeName)
            {
                case "binary":
                    return CreateEventDataTypeGeneric<IBinary>();

                case "record_v2":
                    return CreateEventDataTypeGeneric<IRecordV2>();

                case "json":
                    return CreateEventDataTypeGeneric<IJSON>();

                case "string":
                    return CreateEventDataTypeGeneric<String>();

                case "int64":
                    return CreateEventDataTypeGeneric<Int64?>();

                case "double":
                    return CreateEventDataTypeGeneric<Double?>();

                // Unrecognized names are treated as binary rather than rejected.
                default:
                    return CreateEventDataTypeGeneric<IBinary>();
            }
        }

        private static IDataType CreateEventDataTypeGeneric<TValue>()
        {
            // A new DataTypes instance is created on each call, and the built-in type for TValue
            // is taken from it.
            DataTypes dataTypes = new DataTypes();
            return CreateEventDataType<TValue>(dataTypes.Get<TValue>());
        }

        private static IDataType CreateEventDataType<TValue>(
            IDataType<TValue> valueDataType)
        {
            // The event type's name is the prefix followed by the value type's own name, which
            // Create strips again if that name is passed back in.
            return new TimeSeriesEventDataType<TValue>(
                TIMESERIES_EVENT_PREFIX + valueDataType.TypeName,
                valueDataType);
        }
    }
}
