/*
 * Base for session property validation rules, recording which kind each rule is. The enum's byte
 * values are what the serializer writes.
 */
namespace EvteNex.ClientInterface.Authentication
{
    internal abstract class SessionPropertyValidation
    {
        internal enum Type : byte
        {
            REGEX = 0,
            VALUES = 1
        }

        internal SessionPropertyValidation(Type type)
        {
            ValidationType = type;
        }

        internal Type ValidationType
        {
            get;
        }
    }
}
