using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="ISessionDetails"/> to/from an I/O stream.
    /// </summary>
    /// <since>5.5</since>
    internal class SessionDetailsSerialiser : AbstractSerialiser<ISessionDetails>
    {
        /// <summary>
        /// The client summary serialiser.
        /// </summary>
        /// <since>5.5</since>
        private readonly ClientSummarySerialiser theSummarySerialiser;

        /// <summary>
        /// The client location serialiser.
        /// </summary>
        /// <since>5.5</since>
        private readonly ClientLocationSerialiser theLocationSerialiser;

        /// <summary>
        /// Create a serialiser for client details with a given summary and location serialiser.
        /// </summary>
        /// <param name="summarySerialiser">the client summary serialiser.</param>
        /// <param name="locationSerialiser">the client location serialiser.</param>
        public SessionDetailsSerialiser(ClientSummarySerialiser summarySerialiser, ClientLocationSerialiser locationSerialiser)
        {
            theSummarySerialiser = summarySerialiser;
            theLocationSerialiser = locationSerialiser;
        }

        /// <inheritdoc />
        public override void Write(Stream output, ISessionDetails value)
        {

            //no session.
            if (ReferenceEquals(value, SessionDetails.NO_SESSION))
            {
                EncodedDataCodec.WriteByte(output, 0);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 1);
                var details = value.AvailableDetails;
                //available details:
                if (details.Contains(DetailType.SUMMARY))
                {
                    EncodedDataCodec.WriteByte(output, 1);
                    theSummarySerialiser.Write(output, value.Summary);
                }
                else
                {
                    EncodedDataCodec.WriteByte(output, 0);
                }

                if (details.Contains(DetailType.LOCATION))
                {
                    EncodedDataCodec.WriteByte(output, 1);
                    theLocationSerialiser.Write(output, value.Location);
                }
                else
                {
                    EncodedDataCodec.WriteByte(output, 0);
                }

                if (details.Contains(DetailType.CONNECTOR_NAME))
                {
                    EncodedDataCodec.WriteByte(output, 1);
                    EncodedDataCodec.WriteString(output, value.ConnectorName);
                }
                else
                {
                    EncodedDataCodec.WriteByte(output, 0);
                }

                if (details.Contains(DetailType.SERVER_NAME))
                {
                    EncodedDataCodec.WriteByte(output, 1);
                    EncodedDataCodec.WriteString(output, value.ServerName);
                }
                else
                {
                    EncodedDataCodec.WriteByte(output, 0);
                }
            }
        }

        /// <inheritdoc />
        protected override ISessionDetails ReadUnchecked(Stream input)
        {
            //no session:
            if (!NextOption(input))
            {
                return SessionDetails.NO_SESSION;
            }

            // Only the details flagged present are added, so the dictionary holds between 0 and 4
            // entries.
            var clientDetails = new Dictionary<DetailType, object>();

            if (NextOption(input))
            {
                //summary:
                clientDetails.Add(DetailType.SUMMARY, theSummarySerialiser.Read(input));
            }

            if (NextOption(input))
            {
                //location:
                clientDetails.Add(DetailType.LOCATION, theLocationSerialiser.Read(input));
            }

            if (NextOption(input))
            {
                //connector name:
                clientDetails.Add(DetailType.CONNECTOR_NAME, EncodedDataCodec.ReadString(input));
            }

            if (NextOption(input))
            {
                //server name: 
                clientDetails.Add(DetailType.SERVER_NAME, EncodedDataCodec.ReadString(input));
            }

            //check if it's empty: if so, send back EMPTY_DETAILS as this is better for the user.
            return clientDetails.Count == 0 
                ? SessionDetails.EMPTY_DETAILS : new SessionDetails(clientDetails);
        }

        /// <summary>
        /// A method to check if the type of session details is next.
        /// </summary>
        /// <param name="input">The input stream.</param>
        /// <return>true if the next object is of the type indicated.</return>
        /// <exception cref="IOException">On read error or unexpected object.</exception>
        private static bool NextOption(Stream input)
        {
            // Each flag byte must be 0 or 1. Any other value throws IOException, because the
            // stream no longer lines up with the layout.
            var next = EncodedDataCodec.ReadByte(input);
            switch (next)
            {
                case 0:
                    return false;
                case 1:
                    return true;
                default:
                    throw new IOException("Invalid option byte: " + next);
            }
        }
    }
}
