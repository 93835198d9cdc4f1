/*
 * Identifies one authenticator registration: the service definition and control group from the
 * base class, plus a required handler name. Two instances are equal when their names and base
 * values match. The hash combines those same parts, so equal instances hash alike.
 */
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using System;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class AuthenticatorRegistrationParameters : ControlRegistrationParameters
    {
        public string Name
        {
            get;
        }

        public AuthenticatorRegistrationParameters(string name, IServiceDefinition definition, string controlGroup)
            : base(definition, controlGroup)
        {
            // A null name is rejected here, which lets Equals, GetHashCode and ToString use Name
            // without null checks.
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public override bool Equals(object obj)
        {
            return this == obj ||
                obj is AuthenticatorRegistrationParameters parameters &&
                Name == parameters.Name && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                Name.GetHashCode(),
                base.GetHashCode());
        }

        public override string ToString()
        {
            return @"Name=" + Name + @", ControlRegistration=" + base.ToString();
        }
    }
}
