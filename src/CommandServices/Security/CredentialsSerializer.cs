/*
 * Serializes credentials as a one-byte type code followed by the credential bytes, and reads them
 * back in that same order into a new Credentials instance.
 */
namespace EvteNex.ClientInterface.CommandServices.Security
{
    using System.IO;
    using DiffusionCore;
    using DiffusionCore.Client.Types;
    using DiffusionCore.Serialization.Encoding;

    internal class CredentialsSerializer: DiffusionCore.Serialization.AbstractSerializer<ICredentials>
    {
        public override void Write(Stream output, ICredentials value)
        {
            EncodedDataCodec.WriteByte(output, value.Type.Code);
            EncodedDataCodec.WriteBytes(output, value.ToBytes());
        }

        protected override ICredentials ReadUnchecked(Stream input)
        {
            // The leading byte is mapped back to its CredentialsType before the data is read,
            // matching the order Write uses.
            var type = CodeEnum<CredentialsType, byte>.FromCode(
                EncodedDataCodec.ReadByte(input));

            var data = EncodedDataCodec.ReadBytes(input);

            return new Credentials(type, data);
        }
    }
}
