/*
 * Encodes session details as a presence byte followed by four optional fields in fixed order:
 * summary, location, connector name, server name. Each field has a 0x0 or 0x1 flag byte before it.
 * The reader decodes each flag with NextOption and reads the field only when its flag is set.
 * NO_SESSION is written as one 0x0 byte and read back as the same shared instance, and a set with
 * no fields reads back as EMPTY_DETAILS.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// INTERNAL: Will be removed in a future release.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class SessionDetailsSerializer : AbstractSerializer<ISessionDetails>
    {
        /// <summary>
        /// Nested serializers for the two structured details; the two string details are written
        /// directly with EncodedDataCodec.
        /// </summary>
        private readonly ClientSummarySerializer theSummarySerializer;
        private readonly ClientLocationSerializer theLocationSerializer;

        public SessionDetailsSerializer(ClientSummarySerializer summarySerializer, ClientLocationSerializer locationSerializer)
        {
            theSummarySerializer = summarySerializer;
            theLocationSerializer = locationSerializer;
        }

        public override void Write(Stream output, ISessionDetails value)
        {
            // A reference comparison, so only the shared NO_SESSION takes this short form.
            // EMPTY_DETAILS goes on to write 0x1 followed by four 0x0 flags, five bytes in all.
            if (value == SessionDetails.NO_SESSION)
            {
                EncodedDataCodec.WriteByte(output, (byte)0x0);
                return;
            }

            EncodedDataCodec.WriteByte(output, (byte)0x1);

            // Whether a field is present is decided from AvailableDetails, not from null checks on
            // the properties.
            IList<DetailType> availableDetails = value.AvailableDetails;
            // Write summary details if available
            if (availableDetails.Contains(DetailType.SUMMARY))
            {
                EncodedDataCodec.WriteByte(output, (byte)0x1);
                theSummarySerializer.Write(output, value.Summary);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, (byte)0x0);
            }

            // Write location details if available
            if (availableDetails.Contains(DetailType.LOCATION))
            {
                EncodedDataCodec.WriteByte(output, (byte)0x1);
                theLocationSerializer.Write(output, value.Location);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, (byte)0x0);
            }

            // Write connector name details if available
            if (availableDetails.Contains(DetailType.CONNECTOR_NAME))
            {
                EncodedDataCodec.WriteByte(output, (byte)0x1);
                EncodedDataCodec.WriteString(output, value.ConnectorName);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, (byte)0x0);
            }

            // Write server name details if available
            if (availableDetails.Contains(DetailType.SERVER_NAME))
            {
                EncodedDataCodec.WriteByte(output, (byte)0x1);
                EncodedDataCodec.WriteString(output, value.ServerName);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, (byte)0x0);
            }
        }

        protected override ISessionDetails ReadUnchecked(Stream input)
        {
            // A leading 0x0 means no session and returns the shared NO_SESSION, matching the
            // reference test in Write.
            if (!NextOption(input))
            {
                return SessionDetails.NO_SESSION;
            }
            
            var builder = new Dictionary<DetailType, object>();

            // Flags must be read in the same order Write emitted them, and each NextOption call
            // consumes exactly one byte.
            if (NextOption(input))
            {
                builder.Add(DetailType.SUMMARY, theSummarySerializer.Read(input));
            }

            if (NextOption(input))
            {
                builder.Add(DetailType.LOCATION, theLocationSerializer.Read(input));
            }

            if (NextOption(input))
            {
                builder.Add(DetailType.CONNECTOR_NAME, EncodedDataCodec.ReadString(input));
            }

            if (NextOption(input))
            {
                builder.Add(DetailType.SERVER_NAME, EncodedDataCodec.ReadString(input));
            }
            
            // Reached only when all four flags were 0x0; for example, the bytes 01 00 00 00 00
            // give EMPTY_DETAILS.
            if (builder.Count == 0)
            {
                return SessionDetails.EMPTY_DETAILS;
            }

            return new SessionDetails(builder);
        }

        /// <summary>
        /// Any flag byte other than 0x0 or 0x1 raises IOException, so corrupt or misaligned input
        /// fails here instead of being read as data.
        /// </summary>
        private static bool NextOption(Stream input)
        {
            byte exists = EncodedDataCodec.ReadByte(input);
            switch (exists)
            {
                case 0x0:
                    return false;
                case 0x1:
                    return true;
                default:
                    throw new IOException("Invalid option byte: " + exists);
            }
        }
    }
}
