/*
 * Reads and writes a session id as two 64-bit integers, the server instance followed by the value,
 * and rebuilds an InternalSessionId from them.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.SessionImpl
{
  internal class SessionIdSerializer : AbstractSerializer<ISessionId>
  {
    public static int GetSize()
    {
      return 16;
    }

    protected override ISessionId ReadUnchecked(Stream input)
    {
      var serverInstance = EncodedDataCodec.ReadInt64(input);
      var value = EncodedDataCodec.ReadInt64(input);

      return new InternalSessionId(serverInstance, value);
    }

    public override void Write(Stream output, ISessionId value)
    {
      // Only an InternalSessionId exposes the two fields written here, and they go out in the
      // order ReadUnchecked reads them back.
      if (value is InternalSessionId internalSessionId)
      {
        EncodedDataCodec.WriteInt64(output, internalSessionId.ServerInstance);
        EncodedDataCodec.WriteInt64(output, internalSessionId.Value);
      }
    }
  }
}
