/*
 * Serializes a RemoteServerDefinition as two consecutive parts on one stream: the server fields
 * through RemoteServerSerialiser, then the credentials through CredentialsSerializer. Reading
 * consumes the parts in the same order and recombines them with
 * RemoteServerDefinition.CreateDefinition, so the write order and read order must stay in step.
 */
using System.IO;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    internal sealed class RemoteServerDefinitionSerializer : AbstractSerializer<RemoteServerDefinition>
    {
        private readonly RemoteServerSerialiser remoteServerSerialiser;
        private readonly CredentialsSerializer credentialsSerialiser;

        public RemoteServerDefinitionSerializer(RemoteServerSerialiser remoteServerSerialiser,
            CredentialsSerializer credentialsSerialiser)
        {
            this.remoteServerSerialiser = remoteServerSerialiser;
            this.credentialsSerialiser = credentialsSerialiser;
        }

        public override void Write(Stream output, RemoteServerDefinition value)
        {
            remoteServerSerialiser.Write(output, value);
            credentialsSerialiser.Write(output, value.GetCredentials());
        }

        protected override RemoteServerDefinition ReadUnchecked(Stream input)
        {
            var remoteServer = remoteServerSerialiser.Read(input);
            var credentials = credentialsSerialiser.Read(input);
            // Both read results are cast to concrete types, so a serializer returning any other
            // type would cause an InvalidCastException here.
            return RemoteServerDefinition.CreateDefinition((RemoteServer) remoteServer, (Credentials) credentials);
        }
    }
}
