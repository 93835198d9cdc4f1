using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Exceptions;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// Serializes an instance of <see cref="RemoteServerDefinition"/>
    /// </summary>
    internal sealed class RemoteServerDefinitionSerializer :
        AbstractSerializer<RemoteServerDefinition>
    {
        /// <summary>
        /// The remote server serializer.
        /// </summary>
        private readonly RemoteServerSerialiser remoteServerSerialiser;

        /// <summary>
        /// The credentials serializer.
        /// </summary>
        private readonly CredentialsSerializer credentialsSerialiser;

        /// <summary>
        /// Creates a new instance using the serializers for the remote server and the credentials.
        /// </summary>
        ///
        /// <param name="remoteServerSerialiser"> The remote server serializer </param>
        /// <param name="credentialsSerialiser"> The credentials serializer </param>
        public RemoteServerDefinitionSerializer(
            RemoteServerSerialiser remoteServerSerialiser,
            CredentialsSerializer credentialsSerialiser)
        {
            this.remoteServerSerialiser = remoteServerSerialiser;
            this.credentialsSerialiser = credentialsSerialiser;
        }

        /// <summary>
        /// Writes a <see cref="RemoteServerDefinition"/> to output.
        /// </summary>
        /// <param name="output"> The stream to write to </param>
        /// <param name="value"> The <see cref="RemoteServerDefinition"/> to write </param>
        public override void Write(System.IO.Stream output, RemoteServerDefinition value)
        {
            // The remote server fields are written first and the credentials second. ReadUnchecked
            // must read them in the same order.
            remoteServerSerialiser.Write(output, value);
            credentialsSerialiser.Write(output, value.GetCredentials());
        }

        /// <summary>
        /// Reads a <see cref="RemoteServerDefinition"/> from input.
        /// </summary>
        /// <param name="input"> The system io stream to read from </param>
        /// <returns>
        /// A <see cref="RemoteServerDefinition"/> from input.<br/>
        /// A new <see cref="RemoteServerDefinition"/> </returns>
        /// <exception cref="DeserializationException">
        /// If there was a problem reading a valid
        /// <see cref="RemoteServerDefinition"/> from input.
        /// </exception>
        protected override RemoteServerDefinition ReadUnchecked(System.IO.Stream input)
        {
            // The read order mirrors Write.
            IRemoteServer server = remoteServerSerialiser.Read(input);
            ICredentials credentials = credentialsSerialiser.Read(input);

            // The casts assume the serialisers return RemoteServer and Credentials instances. Any
            // other implementation raises InvalidCastException.
            return RemoteServerDefinition.CreateDefinition((RemoteServer) server, (Credentials) credentials);
        }
    }
}
