/*
 * Adds the requested detail types after the session ID written by the base class. The format is
 * one count byte followed by one byte code per type. Reading rebuilds a list of the codes and
 * passes it to the request constructor, which collects it into a hash set.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Details;
    using EvteNex.ClientInterface.CommandServices.SessionImpl;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Serialiser for <see cref="GetSessionDetailsRequest"/>.
    /// </summary>
    internal class GetSessionDetailsRequestSerialiser
        : AbstractSessionIdRequestSerialiser<GetSessionDetailsRequest>
    {
        /// <inheritdoc/>
        public GetSessionDetailsRequestSerialiser(SessionIdSerialiser sessionIdSerialiser)
            : base(sessionIdSerialiser)
        {
        }

        /// <inheritdoc/>
        protected override void CompleteWrite(Stream output, GetSessionDetailsRequest value)
        {
            var types = value.Types;
            var numDetails = types.Count;
            // The count is a single byte, so the reader loops over 0 to 255 codes; with two types
            // the bytes are 2 followed by the two codes.
            EncodedDataCodec.WriteByte(output, (byte)numDetails);

            // The set's iteration order fixes the order of codes on the wire, but it carries no
            // meaning once the reader builds a set again.
            foreach (var type in types)
            {
                EncodedDataCodec.WriteByte(output, type.Code);
            }
        }

        /// <inheritdoc/>
        protected override GetSessionDetailsRequest CompleteRead(Stream input,
            EvteNex.ClientInterface.Client.Session.ISessionId sessionId)
        {
            var numDetails = EncodedDataCodec.ReadByte(input);
            var list = new List<DetailType>();

            for (var index = 0; index < numDetails; ++index)
            {
                var type = DetailType.FromCode(EncodedDataCodec.ReadByte(input));
                list.Add(type);
            }

            return new GetSessionDetailsRequest((EvteNex.ClientInterface.Client.Session.IInternalSessionId)sessionId, list);
        }
    }
}
