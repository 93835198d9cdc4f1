/*
 * Creates content builders, readers, content and records, choosing the concrete class from the
 * requested interface type or from the method called. Builder and reader selection compares the
 * type argument exactly against the supported interfaces and throws ArgumentException for anything
 * else. The NewRecord overloads go through a fresh RecordBuilder, so null fields become empty
 * strings there.
 */
namespace EvteNex.ClientInterface.Client.Content
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using EvteNex.ClientInterface.Client.Content.Metadata;
    using Content = EvteNex.ClientInterface.Content.Content;

    /// <summary>
    /// Abstract factory class to create content instances and builders.
    /// </summary>
    public class ContentFactory : IContentFactory, IRecordFactory
    {
        /// <see cref="IRecordFactory.NewRecordBuilder(IMRecord)"/>
        public IRecordStructuredBuilder NewRecordBuilder(IMRecord metadata)
        {
            return new RecordStructuredBuilder(metadata);
        }

        /// <see cref="IRecordFactory.NewDeltaRecordBuilder(IMRecord)"/>
        public IRecordStructuredBuilder NewDeltaRecordBuilder(IMRecord metadata)
        {
            // The delta flag makes the builder start fixed and repeating fields as empty strings
            // instead of the metadata default values.
            return new RecordStructuredBuilder(metadata, true);
        }

        /// <see cref="IContentFactory.NewBuilder{TB}"/>
        public TB NewBuilder<TB>() where TB : class , IContentBuilder<TB>
        {
            // Only an exact match counts, so a type that merely derives from ISimpleContentBuilder
            // falls through to the exception.
            if (typeof(TB) == typeof(ISimpleContentBuilder))
            {
                return new SimpleContentBuilder() as TB;
            }
            if (typeof(TB) == typeof(IRecordContentBuilder))
            {
                return new RecordContentBuilder() as TB;
            }

            throw new ArgumentException(string.Format("Builder type '{0}' not supported.", typeof(TB).Name));
        }

        /// <see cref="IContentFactory.NewReader{TR}"/>
        public TR NewReader<TR>(IContent content) where TR : class , IContentReader
        {
            if (content == null)
            {
                throw new ArgumentException("Null content.");
            }
            // IRecordContentReader is the only supported reader type, and the reader parses the
            // content bytes as soon as it is constructed.
            if (typeof(TR) == typeof(IRecordContentReader))
            {
                return new RecordContentReader(content) as TR;
            }

            throw new ArgumentException(string.Format("Reader type '{0}' not supported.", typeof(TR).Name));
        }

        /// <see cref="IContentFactory.NewContent(byte[])"/>
        public IContent NewContent(byte[] bytes)
        {
            return new Content(bytes);
        }

        /// <see cref="IContentFactory.NewContent(string)"/>
        public IContent NewContent(string value)
        {
            // The string is stored as its UTF-8 bytes.
            return new Content(Encoding.UTF8.GetBytes(value));
        }

        /// <see cref="IRecordFactory.NewRecord(string[])"/>
        public IRecord NewRecord(params string [] fields)
        {
            // A null array adds nothing and gives a record with no fields, while null elements
            // become empty strings.
            return NewRecordBuilder().Add(fields).Build();
        }

        /// <see cref="IRecordFactory.NewRecord(ICollection{object})"/>
        public IRecord NewRecord(ICollection<object> fields)
        {
            return NewRecordBuilder().Add(fields).Build();
        }

        /// <see cref="IRecordFactory.NewRecordBuilder()"/>
        public IRecordBuilder NewRecordBuilder()
        {
            return new RecordBuilder();
        }
    }
}
