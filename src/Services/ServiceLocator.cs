/*
 * Builds service references for one session. Each ObtainService call looks up serializers for the
 * definition's request and response types and wraps them, together with the shared session and
 * adapter, in a reference.
 */
using NLog;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Services {
    internal sealed class ServiceLocator : IServiceLocator {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        private readonly IInternalSession session;
        private readonly IServiceAdapter adapter;
        private readonly ISerializationContext serializers;

        public ServiceLocator(IInternalSession session,
            IServiceAdapter adapter, ISerializationContext serializers) {
            this.session = session;
            this.adapter = adapter;
            this.serializers = serializers;
        }

        public IServiceReference ObtainService(IServiceDefinition definition) {
            ISerializer requestSerializer = serializers.SerializerFor(definition.RequestType);
            ISerializer responseSerializer = serializers.SerializerFor(definition.ResponseType);
            // A new reference is made on every call and nothing is cached, so two calls for one
            // definition return separate objects.
            ServiceReference reference = new ServiceReference(
                session, adapter, requestSerializer, responseSerializer, definition);

            LOG.Debug("'{0}' : Created {1}.", this, reference);

            return reference;
        }

        public override string ToString() {
            return $"{nameof(ServiceLocator)}<{session}>";
        }
    }
}
