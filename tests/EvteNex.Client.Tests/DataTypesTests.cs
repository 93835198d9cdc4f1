/*
 * Checks the data types reached through Diffusion.DataTypes. Values go to bytes and back through
 * ToBytes and ReadValue. Binary deltas are computed with Diff and applied with Apply. RecordV2
 * values are checked against a schema, read as a model and diffed into changes. Malformed values,
 * schemas and deltas are refused with specific exceptions.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Data.Binary;
using EvteNex.ClientInterface.Data.Record;
using EvteNex.ClientInterface.Data.Record.Schema;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// The data types, through Diffusion.DataTypes.
    /// </summary>
    public class DataTypesTests
    {
        private readonly IDataTypes dataTypes = Diffusion.DataTypes;

        [Fact]
        public void ValuesGoToBytesAndBack()
        {
            const string text = "{\"name\":\"x\",\"values\":[1,-2,2.5,true,null,{\"ok\":false}],\"none\":null}";
            var json = dataTypes.JSON.FromJSONString(text);
            var binary = dataTypes.Binary.ReadValue(new byte[] { 0, 1, 2, 255 });

            // The JSON text comes back exactly as written, so key order, null and number forms
            // survive the round trip.
            Assert.Equal(text, dataTypes.JSON.ReadValue(dataTypes.JSON.ToBytes(json).ToByteArray()).ToJSONString());
            Assert.Equal("héllo", dataTypes.String.ReadValue(dataTypes.String.ToBytes("héllo").ToByteArray()));
            Assert.Equal(-1234567890123L, dataTypes.Int64.ReadValue(dataTypes.Int64.ToBytes(-1234567890123L).ToByteArray()));
            Assert.Equal(3.25, dataTypes.DoubleFloat.ReadValue(dataTypes.DoubleFloat.ToBytes(3.25).ToByteArray()));
            // A null Int64 written and read back stays null.
            Assert.Null(dataTypes.Int64.ReadValue(dataTypes.Int64.ToBytes(null).ToByteArray()));
            Assert.Equal(new byte[] { 0, 1, 2, 255 },
                dataTypes.Binary.ReadValue(dataTypes.Binary.ToBytes(binary).ToByteArray()).ToByteArray());
            // Looking up a type by its CLR type gives the same instance as the named property.
            Assert.Same(dataTypes.String, dataTypes.Get(typeof(string)));
        }

        [Fact]
        public void BinaryDeltaIsComputedAndApplied()
        {
            var deltaType = dataTypes.Binary.BinaryDeltaType;
            var oldValue = dataTypes.Binary.ReadValue(System.Text.Encoding.UTF8.GetBytes(
                "The quick brown fox jumps over the lazy dog, again and again."));
            var newValue = dataTypes.Binary.ReadValue(System.Text.Encoding.UTF8.GetBytes(
                "The quick red fox jumps over the lazy cat, again and again!"));

            var sent = deltaType.ToBytes(deltaType.Diff(oldValue, newValue)).ToByteArray();
            var received = (IBinaryDelta)dataTypes.Binary.DeltaType(typeof(IBinaryDelta)).ReadDelta(sent);

            // The values share long runs of bytes, so the encoded delta is smaller than the new
            // value.
            Assert.True(sent.Length < newValue.Length);
            Assert.Equal(newValue.ToByteArray(), oldValue.Apply(received).ToByteArray());

            // Equal values give an empty delta that leaves the value as it is; a diff to an empty value empties it.
            var noChange = deltaType.Diff(oldValue, dataTypes.Binary.ReadValue(oldValue.ToByteArray()));
            // An empty delta encodes to zero bytes, and applying it returns the same instance.
            Assert.Equal(0, deltaType.ToBytes(noChange).Length);
            Assert.Same(oldValue, oldValue.Apply(noChange));
            Assert.Equal(0, oldValue.Apply(deltaType.Diff(oldValue, dataTypes.Binary.ReadValue(new byte[0]))).Length);
        }

        [Fact]
        public void RecordV2ValueIsParsedIntoModelAndDiffed()
        {
            var recordType = dataTypes.RecordV2;
            // The schema has one "quote" record with a name and a price with 2 decimal places, and
            // "trade" records declared with 0 and -1 as their occurrence bounds.
            var schema = recordType.CreateSchemaBuilder()
                .Record("quote").String("name").Decimal("price", 2)
                .Record("trade", 0, -1).Integer("size")
                .Build();
            var oldValue = recordType.CreateValueBuilder()
                .AddRecord("ACME", "1.50").AddRecord("10").Build();
            var newValue = recordType.CreateValueBuilder()
                .AddRecord("ACME", "1.75").AddRecord("10").AddRecord("20").Build();

            var model = recordType.ReadValue(recordType.ToBytes(newValue).ToByteArray()).AsValidatedModel(schema);
            var changes = newValue.Diff(oldValue).Changes(schema);

            Assert.Equal("1.75", model.Get("quote.price"));
            // Without an index a name refers to the first occurrence; "trade(1)" is the second
            // trade, "20".
            Assert.Equal("20", model.Get("trade(1).size"));
            Assert.Equal(2, model.RecordCount("trade"));
            // Only the price differs in the quote, and the new value has one more trade, added at
            // index 1.
            Assert.Equal(new[] { "FIELD_CHANGED quote(0).price(0)", "RECORDS_ADDED trade(1)" },
                System.Linq.Enumerable.Select(changes, c => c.ToString()));

            // A decimal field reads "1.75" alike where the culture writes a decimal comma.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // French formatting uses a decimal comma, so this checks that the value is not
            // formatted with the current culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
            try
            {
                Assert.Equal("1.75", newValue.AsValidatedModel(schema).Get("quote.price"));
            }
            finally
            {
                // Restores the culture so later tests on this thread are not affected.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RecordV2FieldsAddedChangeGivesTheOccurrenceIndex()
        {
            var recordType = dataTypes.RecordV2;
            var schema = recordType.CreateSchemaBuilder()
                .Record("quote", 1, -1).String("name").Integer("lots", 1, -1)
                .Build();
            var oldValue = recordType.CreateValueBuilder().AddRecord("A", "1").AddRecord("B", "2").Build();
            // Record B gains a second "lots" value, "3".
            var newValue = recordType.CreateValueBuilder().AddRecord("A", "1").AddRecord("B", "2", "3").Build();

            var changes = newValue.Diff(oldValue).Changes(schema);

            Assert.Equal(new[] { "FIELDS_ADDED quote(1).lots(1)" }, System.Linq.Enumerable.Select(changes, c => c.ToString()));
            // The added field is the second occurrence of "lots", so its FieldIndex is 1.
            Assert.Equal(1, System.Linq.Enumerable.Single(changes).FieldIndex);
        }

        [Fact]
        public void InvalidValuesAreRefused()
        {
            Assert.Throws<InvalidDataException>(() => dataTypes.JSON.FromJSONString("{\"a\":nope}"));
            // Empty text fails with ArgumentException rather than InvalidDataException.
            Assert.Throws<System.ArgumentException>(() => dataTypes.JSON.FromJSONString(""));
            // Two CBOR items (1, 2) are not one JSON value, nor one int64.
            Assert.Throws<InvalidDataException>(() => dataTypes.JSON.ReadValue(new byte[] { 0x01, 0x02 }).Validate());
            Assert.Throws<InvalidDataException>(() => dataTypes.Int64.ReadValue(new byte[] { 0x01, 0x02 }));
            // An unknown type name is refused.
            Assert.Throws<System.ArgumentException>(() => dataTypes.Get("float"));
            // Only string and the byte types have binary deltas among the primitives.
            Assert.Throws<System.InvalidOperationException>(() => dataTypes.DoubleFloat.DeltaType<IBinaryDelta>());
            // A delta that copies 4 bytes from offset 0 does not fit a 3-byte value.
            var deltaType = dataTypes.Binary.DeltaType(typeof(IBinaryDelta));
            Assert.Throws<InvalidDataException>(() =>
                deltaType.Apply(dataTypes.Binary.ReadValue(new byte[] { 1, 2, 3 }), deltaType.ReadDelta(new byte[] { 0x00, 0x04 })));
        }

        [Fact]
        public void RecordV2SchemaViolationsAreRefused()
        {
            var recordType = dataTypes.RecordV2;
            var schema = recordType.ParseSchema(
                "{\"records\":[{\"name\":\"r\",\"fields\":[{\"name\":\"n\",\"type\":\"integer\"}]}]}");

            // "x" is not an integer, so validation against the schema fails.
            Assert.Throws<InvalidDataException>(
                () => recordType.CreateValueBuilder().AddRecord("x").Build().AsValidatedModel(schema));
            // A schema without "records" cannot be parsed; a builder with no record defined fails
            // at Build.
            Assert.Throws<SchemaParseException>(() => recordType.ParseSchema("{\"rows\":[]}"));
            Assert.Throws<SchemaViolationException>(() => recordType.CreateSchemaBuilder().Build());
        }
    }
}
