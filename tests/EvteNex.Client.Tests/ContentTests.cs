/*
 * Tests the record-metadata and content family without a server. A MetadataFactory builds records
 * and contents, and the tests check their field types, decimal scale, multiplicity, names and
 * value equality, the refusal of malformed builds, and the XML codec round trip. The same metadata
 * then drives the topic details builders and the ContentFactory's record and simple content
 * builders and readers. xUnit makes a new class instance for each fact, so the two factory fields
 * carry no state from one test to the next.
 */
using System;
using EvteNex.ClientInterface.Client.Content.Metadata;
using EvteNex.ClientInterface.Client.Content.Metadata.Record;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicDetails.Details;
using Xunit;
using EvteNex.ClientInterface.Client.Content;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// The content family: record metadata, topic details and the content factories.
    /// </summary>
    public class ContentTests
    {
        private readonly MetadataFactory factory = new MetadataFactory();

        /// <summary>
        /// Builds a new record on each call, so the equality checks compare separately built
        /// objects rather than one object with itself. Size is the last field and the only variable
        /// one, taking zero to unlimited occurrences.
        /// </summary>
        private IMRecord PriceRecord()
        {
            return factory.RecordBuilder("Price")
                .Add(factory.String("Currency", "GBP"))
                .Add(factory.Decimal("Bid", "1.5"))
                .Add(factory.Integer("Size"), 0, Multiplicity.UNLIMITED)
                .Build();
        }

        [Fact]
        public void MetadataFactoryBuildsARecordOfFields()
        {
            var record = PriceRecord();

            var bid = (IMDecimalString) record.GetField("Bid");
            // The three children are Currency, Bid and Size. Bid's "1.5", given with no scale,
            // comes back as "1.50" with scale 2, and with scale 4 it comes back as "1.5000". The
            // full name joins record and field with a dot, and GetRecord on a field's name gives
            // null.
            Assert.Equal(3, record.ChildCount);
            Assert.Equal(MFieldType.DECIMAL_STRING, bid.FieldType);
            Assert.Equal("1.50", bid.DefaultValue);
            Assert.Equal(2, bid.Scale);
            Assert.Equal("1.5000", factory.DecimalBuilder("D").SetDefaultValue("1.5").SetScale(4).Build().DefaultValue);
            Assert.Equal("Price.Bid", bid.FullName);
            Assert.True(bid.Multiplicity.IsSingleRequired);
            Assert.True(record.GetChild(2).Multiplicity.IsVariable);
            Assert.Null(record.GetRecord("Bid"));
            Assert.Equal(record, PriceRecord());
            Assert.Equal(record.GetHashCode(), PriceRecord().GetHashCode());
        }

        [Fact]
        public void MetadataBuildersRefuseWhatARecordCannotHold()
        {
            var variable = factory.RecordBuilder("R").Add(factory.String("A"), 0, Multiplicity.UNLIMITED);

            // These are refused: a field added after the variable one, a second field named A
            // whatever its type, a record inside a record, and a content that puts another record
            // after one that ends in a variable field.
            Assert.Throws<MetadataViolationException>(() => variable.Add(factory.String("B")));
            Assert.Throws<MetadataViolationException>(
                () => factory.RecordBuilder("R").Add(factory.String("A")).Add(factory.Integer("A")));
            Assert.Throws<MetadataViolationException>(
                () => factory.RecordBuilder("R").Add(factory.Record("Inner", factory.String("A"))));
            Assert.Throws<MetadataViolationException>(() => factory.Content("C", variable.Build(), PriceRecord()));
            Assert.Throws<ArgumentException>(() => factory.IntegerBuilder("N").SetDefaultValue(""));
            Assert.Throws<ArgumentException>(() => factory.DecimalBuilder("D").SetScale(29).SetDefaultValue("1"));
        }

        [Fact]
        public void MetadataCodecEncodesContentAsXmlAndDecodesIt()
        {
            // The XML is checked only for a "<message" element. Decoding must bring back the
            // content name, Size's type and unlimited maximum, and Bid's scale.
            var codec = new MetadataContext().MetadataCodec;

            var xml = codec.Encode(factory.Content("Prices", PriceRecord()));
            var content = (IMContent) codec.Decode(xml);

            Assert.Contains("<message", xml);
            Assert.Equal("Prices", content.Name);
            var size = content.GetRecord("Price").GetField("Size");
            Assert.Equal(MFieldType.INTEGER_STRING, size.FieldType);
            Assert.Equal(Multiplicity.UNLIMITED, size.Multiplicity.Maximum);
            Assert.Equal(2, ((IMDecimalString) content.GetRecord("Price").GetField("Bid")).Scale);
        }

        [Fact]
        public void MetadataXmlRoundTripKeepsSingleFields()
        {
            // A local function gives the record and the content each their own separately built
            // copy, so the round trips are compared by value.
            IMRecord Trade() => factory.RecordBuilder("trade")
                .Add(factory.String("symbol", "N/A"))
                .Add(factory.Integer("qty", 5))
                .Add(factory.Decimal("price", "1.50"))
                .Add(factory.String("tags"), 0, Multiplicity.UNLIMITED)
                .Build();
            var trade = Trade();
            var content = factory.Content("trades", Trade());

            Assert.Equal(trade, factory.DecodeFromXml(factory.EncodeAsXml(trade)));
            Assert.Equal(content, factory.DecodeFromXml(factory.EncodeAsXml(content)));
        }

        [Fact]
        public void RecordTopicDetailsBuilderBuildsFullDetailsThatRebuildAlike()
        {
            var metadata = factory.Content("Prices", PriceRecord());

            var details = new RecordTopicDetailsBuilder()
                .Metadata(metadata)
                .EmptyFieldValue("--")
                .SetProperty("PERSISTENT", "false")
                .SetTidyOnUnsubscribe(true)
                .Build();

            Assert.Equal(TopicType.RECORD, details.Type);
            Assert.Equal(TopicDetailsLevel.FULL, details.Level);
            Assert.Equal("--", ((IRecordTopicDetailsAttributes) details.Attributes).EmptyFieldValue);
            Assert.Equal("false", details.Attributes.Properties["PERSISTENT"]);
            // CreateBuilder starts from the details' own values. Built unchanged, it gives equal
            // details, while changing only the tidy flag gives unequal ones.
            Assert.Equal(details, details.CreateBuilder().Build());
            Assert.NotEqual(details, details.CreateBuilder().SetTidyOnUnsubscribe(false).Build());
            Assert.Throws<ArgumentException>(() => details.CreateBuilder().SetReference(""));
        }

        [Fact]
        public void UniversalTopicDetailsBuilderTakesOnlyUniversalTypes()
        {
            var builder = new UniversalTopicDetailsBuilder();

            // With no topic type there is nothing to build. RECORD is refused as not universal,
            // and JSON is taken.
            Assert.Throws<InvalidOperationException>(() => builder.Build());
            Assert.Throws<ArgumentException>(() => builder.SetTopicType(TopicType.RECORD));
            Assert.Equal(TopicType.JSON, builder.SetTopicType(TopicType.JSON).Build().Type);
        }

        private readonly ContentFactory contents = new ContentFactory();

        [Fact]
        public void RecordContentIsReadBackFieldByField()
        {
            var content = contents.NewBuilder<IRecordContentBuilder>()
                .PutRecord("a", "b")
                .PutRecord("")
                .PutRecords(contents.NewRecord("c"))
                .Build();

            var reader = contents.NewReader<IRecordContentReader>(content);

            // The second record holds one empty field. After two records, NextField reads "c", the
            // third record's only field, which leaves no more fields, and NextRecord then returns
            // null. Reset rewinds to "a". The plain IContentReader type is refused for this
            // content.
            Assert.Equal(new[] { "a", "b" }, reader.NextRecord().Fields);
            Assert.Equal(new[] { "" }, reader.NextRecord().Fields);
            Assert.Equal("c", reader.NextField());
            Assert.False(reader.HasMoreFields());
            Assert.Null(reader.NextRecord());
            reader.Reset();
            Assert.Equal("a", reader.NextField());
            Assert.Throws<ArgumentException>(() => contents.NewReader<IContentReader>(content));
        }

        [Fact]
        public void StructuredRecordBuilderFormatsFieldsByNameAndReadsThemBack()
        {
            var metadata = PriceRecord();

            // 2.125 at scale 2 is expected as "2.13", so the midpoint rounds up rather than to the
            // even 2.12. Currency takes its default and Size gets two occurrences, which are read
            // back by an index counted from zero.
            var record = contents.NewRecordBuilder(metadata)
                .Set("Bid", 2.125m)
                .Add("Size", 10, 20)
                .Build();
            var reader = record.CreateNewReader(metadata);

            Assert.Equal(new[] { "GBP", "2.13", "10", "20" }, record.Fields);
            Assert.Equal("2.13", reader.Get("Bid"));
            Assert.Equal("20", reader.Get("Size", 1));
            Assert.Throws<MetadataViolationException>(() => contents.NewRecordBuilder(metadata).Set("Bid", "x"));
            Assert.Throws<MetadataViolationException>(() => contents.NewRecordBuilder(metadata).Set("Currency", "a", "b"));
            Assert.Throws<MetadataViolationException>(() => contents.NewRecordBuilder(metadata).Set("None", "a"));
            // A delta record has an empty string for each of the two single fields and nothing for
            // Size.
            Assert.Equal(new[] { "", "" }, contents.NewDeltaRecordBuilder(metadata).Build().Fields);

            // N allows empty, yet "-" is refused until the builder names it as the empty-field
            // marker; after that it is kept as given.
            var counts = factory.RecordBuilder("R").Add(factory.IntegerBuilder("N").SetAllowsEmpty(true).Build()).Build();
            var withMarker = contents.NewRecordBuilder(counts).EmptyFieldValue("-");
            Assert.Throws<MetadataViolationException>(() => contents.NewRecordBuilder(counts).Set("N", "-"));
            Assert.Equal(new[] { "-" }, withMarker.Set("N", "-").Build().Fields);
        }

        [Fact]
        public void StructuredRecordBuilderLeavesAnUnsetOptionalFieldOut()
        {
            var metadata = factory.RecordBuilder("R")
                .Add(factory.String("a"))
                .Add(factory.String("b"), 0, 1)
                .Build();

            // The optional b, left unset, is left out rather than written as an empty field.
            Assert.Equal(new[] { "x" }, contents.NewRecordBuilder(metadata).Set("a", "x").Build().Fields);
        }

        [Fact]
        public void SimpleContentBuilderJoinsWhatWasPutAsUtf8()
        {
            var builder = contents.NewBuilder<ISimpleContentBuilder>();

            var content = builder.PutString("a\u00e9").Put(new byte[] { (byte)'c' }).PutString(1).Build();

            Assert.Equal("a\u00e9c1", content.AsString());
            Assert.Equal(5, content.ToBytes().Length);
            Assert.Equal(contents.NewContent("a\u00e9c1"), content);
            Assert.Empty(builder.Reset().Build().ToBytes());
            Assert.Throws<ArgumentException>(() => builder.PutString(null));
        }
    }
}
