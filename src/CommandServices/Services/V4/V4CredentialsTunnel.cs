/*
 * Turns credentials into Base64 text and back, using whichever credentials serializer the supplied
 * context provides.
 */
using System;
using System.IO;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.CommandServices.Services.V4
{
    internal class V4CredentialsTunnel
    {
        private readonly ISerializer<ICredentials> theSerializer;
        public V4CredentialsTunnel(ISerializationContext serializers)
        {
            this.theSerializer = serializers.SerializerFor<ICredentials>();
        }

        public string EncodeAsString(ICredentials credentials)
        {
            using (var output = new MemoryStream())
            {
                try
                {
                    theSerializer.Write(output, credentials);
                }
                catch (Exception e)
                {
                    // Any serializer failure is rethrown as InvalidOperationException, carrying
                    // only the original message.
                    throw new InvalidOperationException(e.Message);
                }

                // ToArray copies only the bytes written, so the text holds exactly what the
                // serializer produced.
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public ICredentials DecodeFromString(string credentials)
        {
            // Null or empty text yields NO_CREDENTIALS instead of an error; any other text must be
            // valid Base64, or FromBase64String throws a FormatException.
            if (String.IsNullOrEmpty(credentials)) return Credentials.NO_CREDENTIALS;

            using (var byteArrayInputStream = new MemoryStream(Convert.FromBase64String(credentials)))
            {
                return theSerializer.Read(byteArrayInputStream);
            }
        }
    }
}
