/*
 * Serialises credentials as a one-byte type code followed by the credential bytes, and reads them
 * back in the same order into a Credentials object.
 */
namespace EvteNex.ClientInterface.CommandServices.Security
{
    using System.IO;

    using EvteNex.DiffusionCore;
    using EvteNex.DiffusionCore.Client.Types;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    class CredentialsSerialiser : AbstractSerialiser<ICredentials>
    {
        public override void Write(Stream output, ICredentials value)
        {
            EncodedDataCodec.WriteByte(
                output: output,
                value: value.Type.Code);
            EncodedDataCodec.WriteBytes(
                output: output,
                value: value.ToBytes());
        }

        protected override ICredentials ReadUnchecked(Stream input)
        {
            // Read must mirror Write: the type code byte comes first, then the byte block that
            // Write produced from ToBytes.
            CredentialsType type = CodeEnum<CredentialsType, byte>.FromCode(EncodedDataCodec.ReadByte(input));
            byte[] data = EncodedDataCodec.ReadBytes(input);
            return new Credentials(type, data);
        }
    }
}
