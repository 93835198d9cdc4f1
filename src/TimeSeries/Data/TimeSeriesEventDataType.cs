/*
 * Wraps a value data type so that a whole time series event, not just its value, can be turned
 * into bytes and back. Both directions are built in the constructor as lambdas over the wrapped
 * type's ToBytes and ReadValue. The same pair also backs the binary delta type, so full values and
 * deltas share one encoding. Each encoded event is a type marker byte, one or two metadata blocks,
 * and then the value bytes produced by the wrapped type.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TimeSeries.Data
{
    /// <summary>
    /// A DataType which wraps another DataType in order to add the TimeSeries author value and sequence number.
    /// </summary>
    internal sealed class TimeSeriesEventDataType<TValue>
        : DataType<Client.Features.TimeSeries.IEvent<TValue>, Bytes>
    {
        /// <summary>
        /// Marker written first for an event that is not an edit; it is followed by a single
        /// metadata block.
        /// </summary>
        private const byte ORIGINAL_EVENT = 0;

        /// <summary>
        /// Marker for an edit event, which carries two metadata blocks before the value.
        /// </summary>
        private const byte EDIT_EVENT = 1;

        /// <summary>
        /// The original delegate type
        /// </summary>
        private readonly IDataType<TValue> delegateType;

        /// <summary>
        /// Constructs a new TimeSeries event data type from the provided parameters.
        /// </summary>
        public TimeSeriesEventDataType(
            string typeName,
            IDataType<TValue> delegateType)
            : base(
                typeName,
                value => TimeSeriesEventDataType<TValue>.EventToBytes(delegateType.ToBytes, value),
                bytes => TimeSeriesEventDataType<TValue>.BytesToEvent(delegateType.ReadValue, bytes),
                new ByteConverter<Bytes>((a, o, l) => new Bytes(a, o, l)),
                new BinaryDeltaType<
                    Client.Features.TimeSeries.IEvent<TValue>,
                    Bytes>(
                        value => TimeSeriesEventDataType<TValue>.EventToBytes(delegateType.ToBytes, value),
                        bytes => TimeSeriesEventDataType<TValue>.BytesToEvent(delegateType.ReadValue, bytes),
                        x => (Bytes) x),
                null)
        {
            // Kept for the instance methods below; the constructor lambdas capture the parameter
            // directly rather than this field.
            this.delegateType = delegateType;
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void Validate(Client.Features.TimeSeries.IEvent<TValue> value)
        {
        }

        public bool CanReadEventAs(Type type)
        {
            // Whether an event value can be read as a given type is decided wholly by the wrapped
            // type; the event wrapper adds nothing to that check.
            return delegateType.CanReadAs(type);
        }

        public object ReadEventValueAs(Type type, Client.Features.TimeSeries.IEvent<TValue> eventPayload)
        {
            // The event's value is encoded again with the wrapped type and then read back as the
            // requested type, so the conversion follows the wrapped type's rules and the metadata
            // is dropped.
            return delegateType.ReadAs(type, delegateType.ToBytes(eventPayload.Value));
        }

        /// <inheritdoc/>
        public override void WriteValue(Client.Features.TimeSeries.IEvent<TValue> value, Stream outputStream)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (outputStream == null)
            {
                throw new ArgumentNullException(nameof(outputStream));
            }

            // Both arguments are checked here so that the static helper, which EventToBytes also
            // uses, can assume they are non-null.
            WriteValue(delegateType.ToBytes, value, outputStream);
        }

        /// <summary>
        /// Write the given <see cref="Client.Features.TimeSeries.IEvent{TValue}"/> out to the given <see cref="Stream"/>
        /// </summary>
        private static void WriteValue(
            Converter<TValue, IBytes> valueToBytes,
            Client.Features.TimeSeries.IEvent<TValue> value,
            Stream outputStream)
        {
            // Layout: marker byte, then the original metadata for edits only, then the event's own
            // metadata, then the value bytes. BytesToEvent reads the fields back in this same
            // order.
            if (value.IsEditEvent)
            {
                EncodedDataCodec.WriteByte(outputStream, EDIT_EVENT);
                EventMetadataSerializer.WriteMetadata(outputStream, value.OriginalMetadata);
            }
            else
            {
                EncodedDataCodec.WriteByte(outputStream, ORIGINAL_EVENT);
            }

            EventMetadataSerializer.WriteMetadata(outputStream, value.Metadata);

            IBytes buffer = valueToBytes(value.Value);
            // Internal byte holders expose their backing array, offset and length, so the slice is
            // written straight from that array; any other implementation is first copied into a
            // new array.
            if (buffer is IInternalBytes internalBytes)
            {
                EncodedDataCodec.WriteBytes(outputStream, internalBytes.Buffer, internalBytes.Offset, internalBytes.Length);
            }
            else
            {
                byte[] bytes = buffer.ToByteArray();
                EncodedDataCodec.WriteBytes(outputStream, bytes);
            }
        }

        /// <summary>
        /// Writes the given <see cref="Client.Features.TimeSeries.IEvent{TValue}"/> out to a <see cref="Bytes"/>
        /// </summary>
        private static Bytes EventToBytes(
            Converter<TValue, IBytes> valueToBytes,
            Client.Features.TimeSeries.IEvent<TValue> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            using (MemoryStream outputStream = new MemoryStream())
            {
                WriteValue(valueToBytes, value, outputStream);

                // GetBuffer returns the stream's internal array, which is usually larger than the
                // data written, so the result is bounded by the stream length. This avoids the
                // extra copy that ToArray would make, and the array stays valid after the stream
                // is disposed.
                byte[] bytes = outputStream.GetBuffer();
                return new Bytes(bytes, 0, (int) outputStream.Length);
            }
        }

        private static Client.Features.TimeSeries.IEvent<TValue> BytesToEvent(
            Converter<IBytes, TValue> bytesToValue,
            Bytes bytes)
        {
            // Any IOException raised while reading is rethrown as InvalidDataException with the
            // same message and the original as inner exception.
            try
            {
                using (var inputStream = bytes.AsInputStream())
                {
                    byte eventType = EncodedDataCodec.ReadByte(inputStream);
                    switch (eventType)
                    {
                        case ORIGINAL_EVENT:
                            // A non-edit event has one metadata block, and that block is passed as
                            // both metadata arguments to Event.Create.
                            IEventMetadata eventMetadata = EventMetadataSerializer.ReadMetadata(inputStream);
                            byte[] origValueBytes = EncodedDataCodec.ReadBytes(inputStream);
                            TValue origValue = bytesToValue(new Bytes(origValueBytes, 0, origValueBytes.Length));
                            return Event<TValue>.Create(eventMetadata, eventMetadata, origValue);

                        case EDIT_EVENT:
                            // An edit event has two metadata blocks, in the order WriteValue emits
                            // them, followed by the value.
                            IEventMetadata metadata = EventMetadataSerializer.ReadMetadata(inputStream);
                            IEventMetadata originalMetadata = EventMetadataSerializer.ReadMetadata(inputStream);
                            byte[] editedValueBytes = EncodedDataCodec.ReadBytes(inputStream);
                            TValue editedValue = bytesToValue(new Bytes(editedValueBytes, 0, editedValueBytes.Length));
                            return Event<TValue>.Create(originalMetadata, metadata, editedValue);

                        default:
                            // Any marker other than 0 or 1 means the bytes are not an event
                            // encoding.
                            throw new InvalidDataException(string.Format("Unrecognized event type {0}.", eventType));
                    }
                }
            }
            catch (IOException e)
            {
                throw new InvalidDataException(e.Message, e);
            }
        }
    }
}
