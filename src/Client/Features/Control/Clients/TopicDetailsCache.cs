using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Content.Metadata;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Data.Binary;
using EvteNex.ClientInterface.Data.JSON;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// Cache topic details for content based on its topic type, and for decimal type on its scale.
    /// This class is thread safe.
    /// </summary>
    internal class TopicDetailsCache
    {
        //  Topic element names.
        private const string FieldName = "F";
        private const string RecordName = "R";
        private const string ContentName = "C";
        //  Topic element types.
        private const string Decimal = "D";
        private const string Integer = "I";
        private const string String = "S";

        /// <summary>
        /// Keyed by topic type. STRING is seeded in the constructor; every other type is built on
        /// its first request.
        /// </summary>
        private readonly ConcurrentDictionary<TopicType, ITopicDetails>
            theDefaultDetails =
                new ConcurrentDictionary<TopicType, ITopicDetails>();

        /// <summary>
        /// Keyed by decimal scale. Scale 2 never enters this map because the default decimal
        /// details serve it.
        /// </summary>
        private readonly ConcurrentDictionary<int, ISingleValueTopicDetails>
            theScaledDecimalDetails = new ConcurrentDictionary<int, ISingleValueTopicDetails>();

        /// <summary>
        /// Keyed by the structure string from GenerateRecordKey, for example "I,S;D3".
        /// </summary>
        private readonly ConcurrentDictionary<string, IRecordTopicDetails>
            theRecordTopicDetails =
                new ConcurrentDictionary<string, IRecordTopicDetails>();

        private readonly IMetadataFactory theMetadataFactory;
        private readonly ITopicDetailsBuilderFactory theBuilderFactory;

        private readonly ISingleValueTopicDetails theDefaultIntegerDetails;
        private readonly ISingleValueTopicDetails theDefaultDecimalDetails;
        private readonly ISingleValueTopicDetails theDefaultStringDetails;

        /// <summary>
        /// Construct with the details and metadata factories.
        /// </summary>
        /// <param name="metadataFactory">the metadata factory</param>
        /// <param name="builderFactory">the topic details factory</param>
        public TopicDetailsCache(
            IMetadataFactory metadataFactory,
            ITopicDetailsBuilderFactory builderFactory)
        {
            theMetadataFactory = metadataFactory;
            theBuilderFactory = builderFactory;
            // One builder serves all three defaults, with Metadata set again before each Build.
            // Only the string default goes into theDefaultDetails; the integer and decimal
            // defaults are reached only through the numeric paths.
            var builder = builderFactory.CreateDetailsBuilder<ISingleValueTopicDetailsBuilder>();
            theDefaultStringDetails =
                builder.Metadata(metadataFactory.String(FieldName)).Build();
            theDefaultDetails.TryAdd(TopicType.STRING, theDefaultStringDetails);
            theDefaultIntegerDetails =
                builder.Metadata(metadataFactory.Integer(FieldName)).Build();
            theDefaultDecimalDetails =
                builder.Metadata(metadataFactory.Decimal(FieldName)).Build();
        }

        /// <summary>
        /// Obtain a topic details instance for the topic type.
        /// </summary>
        /// <param name="topicType">the topic type</param>
        /// <returns>a topic details instance</returns>
        public ITopicDetails GetDetailsForType(TopicType topicType)
        {
            // Two threads that miss at once may both build. AddOrUpdate keeps the last one, so
            // callers in a race can hold different but equivalent instances.
            if (theDefaultDetails.TryGetValue(topicType, out var found))
            {
                return found;
            }

            found = theBuilderFactory.CreateDetailsBuilder(topicType).Build();
            theDefaultDetails.AddOrUpdate(topicType, found, (type, topicDetails) => found);
            return found;
        }

        /// <summary>
        /// Obtain the most efficient topic details for a given value. Classification of
        /// the value is delegated to the dynamic types, unless numeric as this may be
        /// too inefficient.
        /// </summary>
        /// <param name="value">the value</param>
        /// <typeparam name="T">the value type</typeparam>
        /// <returns>a pair of the topic details and the content bytes</returns>
        /// <exception cref="ArgumentException">if the content supplied is empty</exception>
        public Tuple<ITopicDetails, IBytes> GetDetailsForValue<T>(T value)
        {
            // Numbers are tested first so they skip the type checks below. IContent is tested
            // before IJSON and IBinary, so a value that implements more than one is treated as
            // content.
            if (value.IsNumber())
            {
                return GetNumberDetails(value);
            }

            if (value is IContent)
            {
                var content = value as IContent;
                // Zero-length content is rejected here, before any record structure is read.
                if (content.Length == 0)
                {
                    throw new ArgumentException("Empty content supplied as value.");
                }

                return new Tuple<ITopicDetails, IBytes>(GetContentDetails(content), content);
            }

            if (value is IJSON json)
            {
                return new Tuple<ITopicDetails, IBytes>(
                    GetDetailsForType(TopicType.JSON),
                    json);
            }

            if (value is IBinary binary)
            {
                return new Tuple<ITopicDetails, IBytes>(
                    GetDetailsForType(TopicType.BINARY),
                    binary);
            }

            // Any other value is sent as text from its ToString(), under the default string
            // details.
            return new Tuple<ITopicDetails, IBytes>(
                theDefaultStringDetails,
                new ClientInterface.Content.Content(value.ToString()));
        }

        /// <summary>
        /// Return the topic details for the content. Record content details are cached
        /// by the structure of their records.
        /// </summary>
        /// <param name="content">the content</param>
        /// <returns>the details</returns>
        private ITopicDetails GetContentDetails(IContent content)
        {
            // Only typed content of RECORD type gets structured details. Plain or other typed
            // content is treated as a single string field.
            if (content is TypedContent record && record.Type == TopicType.RECORD)
            {
                return GetRecordTopicDetails(GenerateRecordKey(content));
            }

            return theDefaultStringDetails;
        }

        /// <summary>
        /// Obtain the details for a numeric value.
        /// </summary>
        /// <param name="value">the numeric value</param>
        /// <typeparam name="T">the value type</typeparam>
        /// <returns>the details and value bytes</returns>
        private Tuple<ITopicDetails, IBytes> GetNumberDetails<T>(T value)
        {
            string valueString;
            ITopicDetails details;
            // All integral types share one integer metadata, and their text is their plain
            // ToString().
            if (value is int || value is long || value is short || value is byte)
            {
                valueString = value.ToString();
                details = theDefaultIntegerDetails;
            }
            else if (value is decimal)
            {
                // The decimal is formatted and parsed back to read its scale, which the text
                // keeps: "1.500" gives scale 3.
                valueString = value.ToString();
                details = GetDecimalDetailsForScale(GetScaleForDecimalValue(Convert.ToDecimal(valueString)));
            }
            else if (value is double doubleValue)
            {
                // Doubles are fixed at two places to match the default decimal details. "F2" adds
                // no group separators, so 1234.5 becomes "1234.50".
                valueString = Math
                    .Round(doubleValue, 2, MidpointRounding.AwayFromZero)
                    .ToString("F2", CultureInfo.InvariantCulture);
                details = theDefaultDecimalDetails;
            }
            else if (value is float floatValue)
            {
                // Floats get the same two-place formatting as doubles.
                valueString = Math
                    .Round(
                        floatValue, 2, MidpointRounding.AwayFromZero)
                    .ToString("F2", CultureInfo.InvariantCulture);
                details = theDefaultDecimalDetails;
            }
            else
            {
                // Any other numeric type is sent as its text in a string field.
                valueString = value.ToString();
                details = theDefaultStringDetails;
            }

            return new Tuple<ITopicDetails, IBytes>(details, new ClientInterface.Content.Content(valueString));
        }

        /// <summary>
        /// Obtain the record topic details for the key.
        /// </summary>
        /// <param name="key">the key</param>
        /// <returns>the record topic details</returns>
        private IRecordTopicDetails GetRecordTopicDetails(string key)
        {
            if (theRecordTopicDetails.TryGetValue(key, out var found))
            {
                return found;
            }

            // GetOrAdd returns whichever instance won a concurrent insert, so every caller ends up
            // with the one cached entry for the key.
            var details = CreateRecordTopicDetailsFromKey(key);
            found = theRecordTopicDetails.GetOrAdd(key, details) ?? details;
            return found;
        }

        /// <summary>
        /// Create the topic details for a key.
        /// </summary>
        /// <param name="key">the key</param>
        /// <returns>the topic details</returns>
        private IRecordTopicDetails CreateRecordTopicDetailsFromKey(string key)
        {
            // Rebuilds metadata from a key. "I,S;D3" gives content C with record R1 (F1 integer,
            // F2 string) and record R2 (F1 decimal of scale 3). Record and field numbers start at
            // 1.
            var contentBuilder = theMetadataFactory.ContentBuilder(ContentName);
            var recordIndex = 0;
            // These separators must match the ones GenerateRecordKey writes.
            var records = key.Split(';');
            foreach (var record in records)
            {
                recordIndex++;
                var recordBuilder = theMetadataFactory.RecordBuilder(RecordName + recordIndex);
                var fieldIndex = 0;
                var fields = record.Split(',');
                foreach (var field in fields)
                {
                    fieldIndex++;
                    var name = FieldName + fieldIndex;
                    if (String.Equals(String, field))
                    {
                        recordBuilder.Add(theMetadataFactory.String(name));
                    }
                    else if (String.Equals(Integer, field))
                    {
                        recordBuilder.Add(theMetadataFactory.Integer(name));
                    }
                    else
                    {
                        //  Decimal
                        var scale = int.Parse(field.Substring(1));
                        recordBuilder.Add(ScaledDecimal(name, scale));
                    }
                }

                contentBuilder.Add(recordBuilder.Build());
            }

            return new RecordTopicDetailsBuilder().Metadata(contentBuilder.Build()).Build();
        }

        /// <summary>
        /// Generate a deterministic representation of the record structure.
        /// </summary>
        /// <param name="content">the record based content</param>
        /// <returns>a deterministic key</returns>
        private static string GenerateRecordKey(IContent content)
        {
            // Each field is classed as an integer if Convert.ToInt32 accepts it, else as a decimal
            // with its scale, else as a string; "12", "1.25", "abc" give "I,D2,S". Equal
            // structures give equal keys and so share one cache entry.
            var key = new StringBuilder();
            var recordDelimiter = false;
            var reader = new RecordContentReader(content);
            while (reader.HasMoreRecords())
            {
                var record = reader.NextRecord();
                // An empty record cannot be described by a key, so the whole content is rejected.
                if (record.Size == 0)
                {
                    throw new ArgumentException("Empty record in content.");
                }

                // ';' goes between records and ',' between fields, never before the first one.
                if (recordDelimiter)
                {
                    key.Append(';');
                }
                else
                {
                    recordDelimiter = true;
                }

                var fieldDelimiter = false;
                foreach (var field in record.Fields)
                {
                    if (fieldDelimiter)
                    {
                        key.Append(',');
                    }
                    else
                    {
                        fieldDelimiter = true;
                    }

                    try
                    {
                        Convert.ToInt32(field);
                        key.Append(Integer);
                    }
                    catch (Exception e) when (e is FormatException || e is OverflowException)
                    {
                        try
                        {
                            var valueAsDecimal = Convert.ToDecimal(field);
                            key.Append(Decimal).Append(GetScaleForDecimalValue(valueAsDecimal));
                        }
                        catch (Exception e2) when (e2 is FormatException || e2 is OverflowException)
                        {
                            key.Append(String);
                        }
                    }
                }
            }

            return key.ToString();
        }

        /// <summary>
        /// Obtain the decimal details for the scale.
        /// </summary>
        /// <param name="scale">the decimal scale</param>
        /// <returns>the cached or new decimal details for the scale</returns>
        private ISingleValueTopicDetails GetDecimalDetailsForScale(int scale)
        {
            // Scale 2 is served by the default decimal details built in the constructor.
            if (scale == 2)
            {
                return theDefaultDecimalDetails;
            }

            // The same race rule as GetDetailsForType applies: concurrent misses may each build,
            // and the last write wins.
            if (theScaledDecimalDetails.TryGetValue(scale,out var found))
            {
                return found;
            }

            found = theBuilderFactory
                .CreateDetailsBuilder<ISingleValueTopicDetailsBuilder>()
                .Metadata(ScaledDecimal(FieldName, scale)).Build();
            theScaledDecimalDetails.AddOrUpdate(scale, found, (i, topicDetails) => found);
            return found;
        }

        /// <summary>
        /// Create a decimal metadata instance with the specified scale.
        /// </summary>
        /// <param name="name">the field name</param>
        /// <param name="scale">the scale</param>
        /// <returns>the scaled decimal metadata</returns>
        private IMDecimalString ScaledDecimal(string name, int scale)
        {
            return theMetadataFactory.DecimalBuilder(name).SetScale(scale).Build();
        }

        /// <summary>
        /// Obtain the scale for the decimal value.
        /// </summary>
        /// <param name="value">the decimal value</param>
        /// <returns>the scale</returns>
        private static int GetScaleForDecimalValue(decimal value)
        {
            // The fourth element of decimal.GetBits holds the scale in bits 16 to 23, and byte
            // index 2 of that word picks them out. 1.50m gives 2 and 7m gives 0.
            return BitConverter.GetBytes(decimal.GetBits(value)[3])[2];
        }
    }
}
