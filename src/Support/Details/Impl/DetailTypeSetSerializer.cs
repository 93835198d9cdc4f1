/*
 * Serializes a collection of DetailType values as a one-byte count followed by one byte per value,
 * and reads the same layout back into a read-only list. The untyped Write and ISerializer.Read
 * forward to the typed versions, so both interfaces share one wire format.
 */
using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Support.Details.Impl
{
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class DetailTypeSetSerializer :
        ISerializer<IReadOnlyCollection<DetailType>>,
        ISerializer
    {
        public void Write(System.IO.Stream output, object value)
        {
            // A value that is not an IReadOnlyCollection<DetailType> becomes null through the as
            // cast.
            Write(output, value as IReadOnlyCollection<DetailType>);
        }

        public IReadOnlyCollection<DetailType> Read(System.IO.Stream input)
        {
            // The count is a single byte, so a length byte of 0 yields an empty list and 255 is
            // the largest count it can express.
            byte len = EncodedDataCodec.ReadByte(input);
            var list = new List<DetailType>();
            for (int i = 0; i < len; i++)
            {
                // Each byte is cast directly to DetailType, with no check that it names a defined
                // member.
                var detailType = (DetailType)EncodedDataCodec.ReadByte(input);
                list.Add(detailType);
            }

            return list.AsReadOnly();
        }

        public void Write(System.IO.Stream output, IReadOnlyCollection<DetailType> value)
        {
            // The count is cast to byte. For example, 256 items write a count of 0 and 300 items
            // write 44, and Read then takes that byte as the number of entries.
            EncodedDataCodec.WriteByte(output, (byte)value.Count);
            foreach (var type in value)
            {
                EncodedDataCodec.WriteByte(output, (byte)type);
            }
        }

        object ISerializer.Read(System.IO.Stream input)
        {
            return Read(input);
        }

        public Type ValueType =>
            typeof(IReadOnlyCollection<DetailType>);
    }
}
