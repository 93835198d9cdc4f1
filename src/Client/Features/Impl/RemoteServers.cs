/*
 * Manages remote server definitions on the server through four request services. Each public
 * method checks its arguments, then sends one request via a service reference that the constructor
 * obtains from the session's service locator, and returns the decoded result. Overloads without a
 * token pass CancellationToken.None, and create overloads without options pass a new empty
 * dictionary. RemoteServer holds the name, URL, principal and connection options and compares by
 * value. RemoteServerDefinition adds credentials for the create request, and its serializer writes
 * the server fields and then the credentials, reading them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    /// <summary>
    /// Properties have private setters, so a RemoteServer is set only by its constructors, although
    /// the options dictionary itself can still change.
    /// </summary>
    internal class RemoteServer : IRemoteServer
    {
        public string ServerUrl { get; private set; }
        public string Name { get; private set; }
        public string Principal { get; private set; }

        /// <summary>
        /// The constructor keeps the caller's dictionary object, not a copy, so later changes to it
        /// show up here, in GetHashCode and in Equals.
        /// </summary>
        public Dictionary<RemoteServerConnectionOption, string> ConnectionOptions { get; private set; }

        public RemoteServer(string name, string url, string principal, Dictionary<RemoteServerConnectionOption, string> connectionOptions)
        {
            Name = name;
            ServerUrl = url;
            Principal = principal;
            ConnectionOptions = connectionOptions;
        }

        /// <summary>
        /// The copy shares the source's ConnectionOptions dictionary instead of cloning it.
        /// </summary>
        public RemoteServer(RemoteServer from)
        {
            Name = from.Name;
            ServerUrl = from.ServerUrl;
            Principal = from.Principal;
            ConnectionOptions = from.ConnectionOptions;
        }

        /// <summary>
        /// Uses the 31 * result + field pattern. For example, result starts at 1 and becomes 31 +
        /// hash(Name) after the first step, then that value times 31 plus hash(ServerUrl). A null
        /// Name, ServerUrl or Principal throws a NullReferenceException here.
        /// </summary>
        public override int GetHashCode()
        {
            int prime = 31;
            int result = 1;
            result = (prime * result) + Name.GetHashCode();
            result = (prime * result) + ServerUrl.GetHashCode();
            result = (prime * result) + Principal.GetHashCode();
            result = (prime * result) + HashCode.GetKeyValueHashCode(ConnectionOptions);
            return result;
        }

        /// <summary>
        /// The type check requires the exact runtime type, so a RemoteServer never equals a
        /// RemoteServerDefinition even when the shared fields match. The first check compares
        /// references, because the class defines no == operator.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }

            RemoteServer other = (RemoteServer) obj;
            return Name.Equals(other.Name) && ServerUrl.Equals(other.ServerUrl)
                                           && Principal.Equals(other.Principal)
                                           && DictionariesEquals(ConnectionOptions, other.ConnectionOptions);
        }

        /// <summary>
        /// Equality ignores key order. If the counts match, every key of dict must exist in dict2
        /// with the same string value, and equal counts make this check enough. For example,
        /// {A:"1"} against {A:"2"} gives false, and two empty dictionaries give true.
        /// </summary>
        private bool DictionariesEquals(Dictionary<RemoteServerConnectionOption, string> dict,
            Dictionary<RemoteServerConnectionOption, string> dict2)
        {
            bool equals = false;
            if (dict.Count == dict2.Count)
            {
                equals = true;
                foreach (KeyValuePair<RemoteServerConnectionOption, string> pair in dict)
                {
                    if (dict2.TryGetValue(pair.Key, out string val2))
                    {
                        // String != compares values, and two null values count as equal.
                        if (val2 != pair.Value)
                        {
                            equals = false;
                            break;
                        }
                    }
                    else
                    {
                        equals = false;
                        break;
                    }
                }
            }

            return equals;

        }

        public override string ToString()
        {
            // Dictionary does not override ToString, so this shows the dictionary's type name
            // rather than its entries.
            return "RemoteServer [Name=" + Name + ", URL=" + ServerUrl + ", Principal=" + Principal + ", Connection Options=" + ConnectionOptions + "]";
        }
    }


    /// <summary>
    /// Carries the credentials that go with a create request. The constructor does not check them
    /// for null, but CreateRemoteServerAsync rejects null before building one.
    /// </summary>
    internal class RemoteServerDefinition : RemoteServer, IRemoteServerDefinition
    {
        private readonly ICredentials credentials;

        public RemoteServerDefinition(string name, string url, string principal, ICredentials credentials,
            Dictionary<RemoteServerConnectionOption, string> connectionOptions)
            : base(name, url, principal, connectionOptions)
        {
            this.credentials = credentials;
        }

        public ICredentials GetCredentials()
        {
            return credentials;
        }

        /// <summary>
        /// Extends the base hash with the credentials hash, so null credentials throw here.
        /// </summary>
        public override int GetHashCode()
        {
            int prime = 31;
            int result = base.GetHashCode();
            result = (prime * result) + credentials.GetHashCode();
            return result;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }

            // The base Equals repeats the exact-type check and then compares the four shared
            // fields before the credentials are compared.
            RemoteServerDefinition other = (RemoteServerDefinition)obj;
            return (base.Equals(other)) && credentials.Equals(other.credentials);

        }
    }

    /// <summary>
    /// The order in Write must match ReadUnchecked: the remote server fields come first, then the
    /// credentials. Changing one side alone would misread the stream.
    /// </summary>
    internal sealed class RemoteServerDefinitionSerializer : EvteNex.DiffusionCore.Serialization.AbstractSerializer<RemoteServerDefinition>
    {
        private readonly RemoteServerSerialiser remoteServerSerialiser;
        private readonly CredentialsSerializer credentialsSerialiser;

        public RemoteServerDefinitionSerializer(RemoteServerSerialiser remoteServerSerialiser, CredentialsSerializer credentialsSerialiser)
        {
            this.remoteServerSerialiser = remoteServerSerialiser;
            this.credentialsSerialiser = credentialsSerialiser;
        }
        public override void Write(System.IO.Stream output, RemoteServerDefinition value)
        {
            // The definition is written through its RemoteServer part, so the credentials need the
            // separate write that follows.
            remoteServerSerialiser.Write(output, value);
            credentialsSerialiser.Write(output, value.GetCredentials());
        }

        protected override RemoteServerDefinition ReadUnchecked(System.IO.Stream input)
        {
            IRemoteServer remoteServer = remoteServerSerialiser.Read(input);
            ICredentials credentials = credentialsSerialiser.Read(input);
            // The server fields are read into an IRemoteServer first, then combined with the
            // credentials into a new definition.
            return new RemoteServerDefinition(remoteServer.Name, remoteServer.ServerUrl, remoteServer.Principal, credentials, remoteServer.ConnectionOptions);
        }

    }

    internal class RemoteServers : Feature, IRemoteServers
    {
        private readonly IServiceReference createRemoteServerService;
        private readonly IServiceReference removeRemoteServerService;
        private readonly IServiceReference listRemoteServersService;
        private readonly IServiceReference checkRemoteServerService;

        /// <summary>
        /// The four service references are obtained once, here, and reused for every request made
        /// through this feature.
        /// </summary>
        public RemoteServers(ISession session, IInternalSession internalSession) : base(session, internalSession)
        {
            IServiceLocator serviceLocator = internalSession.ServiceLocator;
            createRemoteServerService = serviceLocator.ObtainService(StandardServices.CREATE_REMOTE_SERVER);
            removeRemoteServerService = serviceLocator.ObtainService(StandardServices.REMOVE_REMOTE_SERVER);
            listRemoteServersService = serviceLocator.ObtainService(StandardServices.LIST_REMOTE_SERVERS);
            checkRemoteServerService = serviceLocator.ObtainService(StandardServices.CHECK_REMOTE_SERVER);
        }

        /// <summary>
        /// This overload and the next two fill in an empty options dictionary,
        /// CancellationToken.None, or both, then delegate to the full overload.
        /// </summary>
        public Task<IRemoteServer> CreateRemoteServerAsync(string name, string url,
            string principal, ICredentials credentials)
        {
            return CreateRemoteServerAsync(name, url, principal, credentials, new Dictionary<RemoteServerConnectionOption, string>(), CancellationToken.None);
        }

        public Task<IRemoteServer> CreateRemoteServerAsync(string name, string url,
            string principal, ICredentials credentials, CancellationToken cancellationToken)
        {
            return CreateRemoteServerAsync(name, url, principal, credentials, new Dictionary<RemoteServerConnectionOption, string>(), cancellationToken);
        }

        public Task<IRemoteServer> CreateRemoteServerAsync(string name, string url,
            string principal, ICredentials credentials, Dictionary<RemoteServerConnectionOption, String> connectionOptions)
        {
            return CreateRemoteServerAsync(name, url, principal, credentials, connectionOptions, CancellationToken.None);
        }
        /// <summary>
        /// Checks run in order and throw on the first problem: name, url, principal, credentials,
        /// then options. Name and url are trimmed, so "  edge  " becomes "edge" and a
        /// whitespace-only value throws ArgumentException. The principal is not trimmed and may be
        /// empty.
        /// </summary>
        public async Task<IRemoteServer> CreateRemoteServerAsync(string name, string url,
            string principal, ICredentials credentials, Dictionary<RemoteServerConnectionOption, string> connectionOptions, CancellationToken cancellationToken)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), "name is null");
            }

            //check that the name effectively clean of whitespace
            var cleanName = name.Trim();
            if (cleanName.Length == 0)
            {
                throw new ArgumentException("Non whitespace name must be supplied");
            }

            if (url == null)
            {
                throw new ArgumentNullException(nameof(url), "url is null");
            }

            //check that the url effectively clean of whitespace
            var cleanUrl = url.Trim();
            if (cleanUrl.Length == 0)
            {
                throw new ArgumentException("Non whitespace url must be supplied");
            }

            if (principal == null)
            {
                throw new ArgumentNullException(nameof(principal), "principal is null");
            }

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials), "credentials is null");
            }

            if (connectionOptions == null)
            {
                throw new ArgumentNullException(nameof(connectionOptions), "connectionOptions is null");
            }

            // The trimmed name and url are sent. The options dictionary is passed by reference,
            // without a copy.
            RemoteServerDefinition remoteServerDef = new RemoteServerDefinition(cleanName, cleanUrl, principal, credentials, connectionOptions);
            // ConfigureAwait(false) lets the rest of this method run without returning to the
            // caller's synchronization context.
            CreateRemoteServerResult result = await createRemoteServerService.SendRequestAsync<CreateRemoteServerResult>(remoteServerDef, cancellationToken).ConfigureAwait(false);

            if (result.IsSuccess())
            {
                return result.GetRemoteServer();
            }
            else
            {
                // A failed result becomes a RemoteServerOptionsException that carries the result's
                // errors. The message uses the name as given, before trimming.
                throw new RemoteServerOptionsException("Failed to create remote server'" + name + "'", result.GetErrors());
            }
        }

        public Task<List<IRemoteServer>> ListRemoteServersAsync()
        {
            return ListRemoteServersAsync(CancellationToken.None);
        }

        public async Task<List<IRemoteServer>> ListRemoteServersAsync(CancellationToken cancellationToken)
        {

            // The list request sends a null payload, and the servers list is taken from the
            // decoded result.
            return (await listRemoteServersService.SendRequestAsync<ListRemoteServersResult>(null, cancellationToken).ConfigureAwait(false)).GetServers();
        }

        public Task<object> RemoveRemoteServerAsync(String name)
        {
            return RemoveRemoteServerAsync(name, CancellationToken.None);
        }

        /// <summary>
        /// Only null is rejected here; an empty or unknown name is passed on to the service
        /// unchanged.
        /// </summary>
        public async Task<object> RemoveRemoteServerAsync(string name, CancellationToken cancellationToken)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), "name is null");
            }

            // The service response is returned as a plain object, with no check of its content.
            return await removeRemoteServerService.SendRequestAsync<Object>(name, cancellationToken).ConfigureAwait(false);
        }

        public Task<ICheckRemoteServerResult> CheckRemoteServerAsync(string name)
        {
            return CheckRemoteServerAsync(name, CancellationToken.None);
        }

        public async Task<ICheckRemoteServerResult> CheckRemoteServerAsync(string name, CancellationToken cancellationToken)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), "name is null");
            }

            // The name is not trimmed here, unlike in CreateRemoteServerAsync, so the exact string
            // given is looked up.
            return await checkRemoteServerService.SendRequestAsync<CheckRemoteServerResult>(name, cancellationToken).ConfigureAwait(false);
        }
    }
}
