/*
 * Holds a service's numeric id, name, and request and response types as an immutable value, with
 * equality and hashing over all four parts so definitions can serve as dictionary keys.
 */
using System;
using EvteNex.DiffusionCore;

namespace EvteNex .ClientInterface .Services {
    internal sealed class ServiceDefinition : IServiceDefinition {
        public int Id { get; }

        public string Name { get; }

        public Type RequestType { get; }

        public Type ResponseType { get; }

        /// <summary>
        /// Name and both types must be non-null; the id is stored unchecked, so zero or negative
        /// values are accepted.
        /// </summary>
        public ServiceDefinition(int id, string name, Type requestType, Type responseType) {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            RequestType = requestType ?? throw new ArgumentNullException(nameof(requestType));
            ResponseType = responseType ?? throw new ArgumentNullException(nameof(responseType));

            Id = id;
        }

        public override int GetHashCode() {
            return HashCode.Combine(Id.GetHashCode(), Name.GetHashCode(),
                RequestType?.GetHashCode() ?? 0, ResponseType?.GetHashCode() ?? 0);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) {
                return true;
            }

            ServiceDefinition that = obj as ServiceDefinition;

            // Two definitions are equal only when all four parts match, so the same Id with a
            // different Name counts as a distinct definition.
            return that != null && that.Id == Id && that.Name == Name &&
                   that.RequestType == RequestType && that.ResponseType == ResponseType;
        }

        public override string ToString() {
            // Example: the name "echo" with string request and response types gives "echo<String,
            // String>".
            return $"{Name}<{RequestType?.Name ?? "null"}, {ResponseType?.Name ?? "null"}>";
        }
    }
}
