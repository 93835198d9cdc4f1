/*
 * Reads and writes a list of detail types as one count byte followed by one code byte per entry,
 * in list order, so Read rebuilds the list in the order Write emitted it. The object-typed Write
 * and the explicit ISerialiser.Read forward to the typed members, so the serialiser also works
 * through the untyped interface.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.Support.Details.Impl
{
    /// <summary>
    /// Serialiser for a collection of Detail Type.
    /// </summary>
    internal class DetailTypeSetSerialiser : ISerialiser<List<DetailType>>
    {
        public void Write(Stream output, object value)
        {
            Write(output, value as List<DetailType>);
        }

        public List<DetailType> Read(Stream input)
        {
            // A zero count yields an empty list, never null.
            var detailTypesCount = EncodedDataCodec.ReadByte(input);
            var detailTypes = new List<DetailType>();
            for (var ord = 0; ord < detailTypesCount; ord++)
            {
                var detailType = DetailType.FromCode(EncodedDataCodec.ReadByte(input));
                detailTypes.Add(detailType);
            }

            return detailTypes;
        }

        public void Write(Stream output, List<DetailType> value)
        {
            EncodedDataCodec.WriteByte(output, (byte) value.Count);
            foreach (var detailType in value)
            {
                // Only each entry's Code is written, and Read maps it back through
                // DetailType.FromCode.
                EncodedDataCodec.WriteByte(output, detailType.Code);
            }
        }

        object ISerialiser.Read(Stream input)
        {
            return Read(input);
        }

        public Type ValueType
        {
            get { return typeof(List<DetailType>); }
        }
    }
}
