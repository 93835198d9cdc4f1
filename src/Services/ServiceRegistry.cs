/*
 * Keeps one service per definition and notifies listeners of registrations. The listener list is
 * immutable and is swapped atomically, so Add walks a snapshot without locking while AddListener
 * copies and replaces it. A new listener is installed first and then replayed every service
 * already registered, so it hears of both earlier and later additions.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using EvteNex.ClientInterface.Collections.Immutable;

namespace EvteNex.ClientInterface.Services {
    internal sealed class ServiceRegistry : IServiceRegistry {
        private readonly ConcurrentDictionary<IServiceDefinition, IService> services =
                new ConcurrentDictionary<IServiceDefinition, IService>();

        private IImmutableList<IServiceRegistryListener> listeners =
            ImmutableList.Create<IServiceRegistryListener>();

        /// <summary>
        /// Wraps a delegate as a listener; a null delegate gives a listener that ignores every
        /// call.
        /// </summary>
        public static IServiceRegistryListener CreateListener(
            Action<IServiceDefinition, IService> onService) {
            return new Listener(onService);
        }

        public void Add(IServiceDefinition definition, IService service) {
            if (definition == null) {
                throw new ArgumentNullException(nameof(definition));
            }
            if (service == null) {
                throw new ArgumentNullException(nameof(service));
            }

            // Duplicates are detected by the definition's equality, so a definition equal to a
            // registered one is rejected, and the message names the service already held.
            if (!services.TryAdd(definition, service)) {
                throw new InvalidOperationException(
                    $"Existing implementation registered for {definition} [{services[definition]}].");
            }

            // The foreach reads the listeners field once, so a listener added during this loop is
            // not called here.
            foreach (IServiceRegistryListener listener in listeners) {
                listener.OnService(definition, service);
            }
        }

        public IEnumerator<KeyValuePair<IServiceDefinition, IService>> GetEnumerator() =>
            services.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void AddListener(IServiceRegistryListener listener) {
            if (listener == null) {
                throw new ArgumentNullException(nameof(listener));
            }

            SpinWait spin = new SpinWait();
            for (; ; ) {
                IImmutableList<IServiceRegistryListener> original = listeners;
                IImmutableList<IServiceRegistryListener> updated = original.With(listener);

                // The swap succeeds only if no other thread has replaced the list since it was
                // read; on failure the loop rereads and rebuilds it. Example: two threads read a
                // one-listener list, one installs two listeners, and the other fails, spins, and
                // retries from that list to install three.
                if (ReferenceEquals(Interlocked.CompareExchange(ref listeners, updated, original), original)) {
                    foreach (KeyValuePair<IServiceDefinition, IService> entry in services) {
                        listener.OnService(entry.Key, entry.Value);
                    }

                    break;
                }

                spin.SpinOnce();
            }
        }

        private sealed class Listener : IServiceRegistryListener {
            private readonly Action<IServiceDefinition, IService> onService;

            public Listener(Action<IServiceDefinition, IService> onService) {
                this.onService = onService;
            }

            public void OnService(IServiceDefinition definition, IService service) {
                onService?.Invoke(definition, service);
            }
        }
    }
}
