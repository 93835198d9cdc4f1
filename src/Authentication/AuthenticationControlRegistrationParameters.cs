using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.Authentication {
    /// <summary>
    /// The parameters used to register an authentication handler as a control.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class AuthenticationControlRegistrationParameters : ControlRegistrationParameters {

        /// <summary>
        /// Gets the name of the handler.
        /// </summary>
        public string HandlerName { get; }

        /// <summary>
        /// Gets the set of detail types requested when the handler receives
        /// authentication requests.
        /// </summary>
        public IReadOnlyCollection<DetailType> RequestedDetails { get; }

        /// <summary>
        /// Construct an instance with the specified service definition,
        /// control group, handler name and set of requested details.
        /// </summary>
        /// <param name="definition">
        ///     The service definition; must not be <code>null</code>
        /// </param>
        /// <param name="controlGroup">
        ///     The control group; may be <code>null</code>
        /// </param>
        /// <param name="handlerName">
        ///     The name of the authentication handler; must not be
        ///     <code>null</code>
        /// </param>
        /// <param name="requestedDetails">
        ///     The set of detail types that are requested by the authentication
        ///     handler; must not be <code>null</code>
        /// </param>
        public AuthenticationControlRegistrationParameters(
                IServiceDefinition definition, string controlGroup, string handlerName,
                IReadOnlyCollection<DetailType> requestedDetails)
            : base(definition, controlGroup) {

            // The control group may be null, but the name and the details may not, because
            // GetHashCode, Equals and ToString use them without null checks.
            HandlerName = handlerName ?? throw new ArgumentNullException(nameof(handlerName));
            RequestedDetails = requestedDetails ?? throw new ArgumentNullException(nameof(requestedDetails));
        }

        public override int GetHashCode() {
            // The details contribute a value hash, so two instances holding equal detail
            // collections in separate objects hash alike.
            return HashCode.Combine(
                base.GetHashCode(),
                HandlerName.GetHashCode(),
                HashCode.GetValueHashCode(RequestedDetails));
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) {
                return true;
            }

            // base.Equals runs last, after the cheaper name and detail checks. Details are
            // compared in order with SequenceEqual, so the same types in a different iteration
            // order are not equal.
            var that = obj as AuthenticationControlRegistrationParameters;
            return that != null
                   && HandlerName == that.HandlerName
                   && RequestedDetails.SequenceEqual(that.RequestedDetails)
                   && base.Equals(obj);
        }

        public override string ToString() {
            // Example: "{ Parameters=<base>, Name=h1, Details=[A, B] }".
            return new StringBuilder("{ Parameters=").Append(base.ToString())
                .Append(", Name=").Append(HandlerName)
                .Append(", Details=[").Append(string.Join(", ", RequestedDetails)).Append("] }")
                .ToString();
        }
    }
}
