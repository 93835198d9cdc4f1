/*
 * Extends the base registration parameters with a topic path. Two instances are equal only when
 * both are of this type, share the same path string and have equal service definition and control
 * group. The hash combines the base hash with the path hash to match that equality, and ToString
 * appends the path.
 */
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    class TopicControlRegistrationParameters : ControlRegistrationParameters
    {
        public string Path { get; private set; }

        public TopicControlRegistrationParameters(IServiceDefinition definition, string controlGroup, string path) : base(definition, controlGroup)
        {
            Path = path;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                base.GetHashCode(),
                Path.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (!(obj is TopicControlRegistrationParameters other))
            {
                return false;
            }

            return Path == other.Path && base.Equals(obj);
        }

        public override string ToString()
        {
            return base.ToString() + ", Path=" + Path;
        }
    }
}
