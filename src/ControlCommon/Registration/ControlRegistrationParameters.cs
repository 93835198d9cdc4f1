/*
 * Identifies a control registration by its service definition and control group, both of which
 * must be non-null. Equality compares the group string by value and defers to the definition's own
 * Equals. The hash code combines the same two values, so equal instances hash alike. Subclasses
 * extend both equality and hashing with their extra fields.
 */
using System;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    internal class ControlRegistrationParameters
    {
        public string ControlGroup { get; }

        public IServiceDefinition ServiceDefinition { get; }

        public ControlRegistrationParameters(IServiceDefinition definition, string controlGroup)
        {
            ServiceDefinition = definition ?? throw new ArgumentNullException("definition");
            ControlGroup = controlGroup ?? throw new ArgumentNullException("controlGroup");
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                ServiceDefinition.GetHashCode(),
                ControlGroup.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (!(obj is ControlRegistrationParameters other))
            {
                return false;
            }

            return ControlGroup == other.ControlGroup &&
                ServiceDefinition.Equals(other.ServiceDefinition);
        }

        public override string ToString()
        {
            return string.Format("{{ Group={0}, Service={1} }}", ControlGroup, ServiceDefinition);
        }
    }
}
