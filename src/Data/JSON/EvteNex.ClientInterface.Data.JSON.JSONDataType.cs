/*
 * Defines the "json" data type and turns JSON text into its value form by converting the text to
 * CBOR. FromJSONString pulls tokens one at a time from a JSONReader and writes a matching CBOR
 * item for each into a memory stream. It then passes the buffered bytes to ReadValue to build the
 * value. Failures during conversion surface as InvalidDataException. The explicit interface
 * property passes the base class's binary delta type through IJSONDataType.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.IO.CBOR;
using EvteNex.ClientInterface.IO.JSON;

namespace EvteNex.ClientInterface.Data.JSON
{
    internal sealed class JSONDataType : DataType<IJSON, JSON>, IJSONDataType
    {
        /// <summary>
        /// The value converter casts an IJSON to JSON, giving null for any other implementation;
        /// the reverse conversion is the identity, and the factory builds a JSON from an array
        /// slice.
        /// </summary>
        public JSONDataType() : base("json",
                x => x as JSON,
                x => x,
                (a, o, l) => { return new JSON(a, o, l); },
                JSON.BinaryDeltaType,
                null)
        {
        }

        /// <summary>
        /// The check is delegated to the value itself, so a null value throws
        /// NullReferenceException here.
        /// </summary>
        public override void Validate(IJSON value)
        {
            value.Validate();
        }

        public IJSON FromJSONString(string json)
        {
            // This check comes before the try block, so empty input throws ArgumentException
            // rather than being wrapped as InvalidDataException.
            if (String.IsNullOrEmpty(json))
            {
                throw new ArgumentException("json is null or empty.");
            }

            try
            {
                JSONReader reader = new JSONReader(json);

                // The text length is only an initial capacity; the stream grows if the CBOR is
                // larger.
                using (MemoryStream outputStream = new MemoryStream(json.Length))
                {
                    CBORWriter writer = new CBORWriter(outputStream);

                    // A null from ReadNext marks the end of the JSON tokens.
                    while (reader.ReadNext() != null)
                    {
                        switch (reader.CurrentType)
                        {
                            case JSONToken.ARRAY_START:
                                // Containers are opened without an item count and closed by a
                                // break, so no sizes need to be known in advance.
                                writer.WriteArray();
                                break;

                            case JSONToken.ARRAY_END:
                            case JSONToken.OBJECT_END:
                                writer.WriteBreak();
                                break;

                            case JSONToken.OBJECT_START:
                                writer.WriteObject();
                                break;

                            case JSONToken.STRING:
                            // Field names are written as ordinary CBOR strings, so inside an
                            // object each key item is followed by its value item.
                            case JSONToken.FIELD_NAME:
                                writer.Write(reader.StringValue);
                                break;

                            case JSONToken.INTEGER:
                                writer.Write(reader.IntegerValue);
                                break;

                            case JSONToken.DECIMAL:
                                writer.Write(reader.DecimalValue);
                                break;

                            case JSONToken.VALUE_FALSE:
                                writer.Write(false);
                                break;

                            case JSONToken.VALUE_TRUE:
                                writer.Write(true);
                                break;

                            case JSONToken.VALUE_NULL:
                                writer.WriteNull();
                                break;
                        }
                    }

                    // GetBuffer may return more bytes than were written, so the stream length
                    // bounds the slice.
                    return ReadValue(outputStream.GetBuffer(), 0, (int)outputStream.Length);
                }
            }
            catch (Exception e)
            {
                throw new InvalidDataException("Value is not of JSON format.", e);
            }
        }

        IDeltaType<IJSON, IBinaryDelta> IJSONDataType.BinaryDeltaType { get { return BinaryDeltaType; } }
    }
}
