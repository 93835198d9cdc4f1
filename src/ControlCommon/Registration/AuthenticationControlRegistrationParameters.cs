/*
 * Extends control registration parameters with a handler name and the list of detail types the
 * handler requests, and builds equality, hashing and text on top of the base values.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using EvteNex.ClientInterface.Client.Details;
    using EvteNex.ClientInterface.Services;

    class AuthenticationControlRegistrationParameters : ControlRegistrationParameters
    {
        public string HandlerName { get; private set; }
        public List<DetailType> RequestedDetails { get; private set; }

        public AuthenticationControlRegistrationParameters(
            IServiceDefinition definition,
            ControlGroup group,
            string handlerName,
            List<DetailType> requestedDetails)
            : base(
                definition: definition,
                group: group)
        {
            this.HandlerName = handlerName;
            this.RequestedDetails = requestedDetails;
        }

        /// <summary>
        /// Seeds the calculation with the base hash, then folds in the handler name and the detail
        /// list.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Calculate<object>(
                base.GetHashCode(),
                this.HandlerName,
                this.RequestedDetails);
        }

        public override bool Equals(object obj)
        {
            // The base comparison must pass first; then the other object must also be of this
            // type, with the same handler name and the same details in the same order, so [A, B]
            // and [B, A] are not equal.
            if (base.Equals(obj))
            {
                AuthenticationControlRegistrationParameters registrationParameters = obj as AuthenticationControlRegistrationParameters;
                if (registrationParameters != null)
                {
                    return
                        this.HandlerName.Equals(registrationParameters.HandlerName) &&
                        this.RequestedDetails.SequenceEqual(registrationParameters.RequestedDetails);
                }
            }

            return false;
        }

        [Localizable(false)]
        protected override string ToStringDetails()
        {
            // Appends the handler name and details to the base text, with the list formatted by
            // its own ToString.
            return string.Format(
                "{0}, {1}, {2}.",
                base.ToStringDetails(),
                this.HandlerName,
                this.RequestedDetails);
        }
    }
}
