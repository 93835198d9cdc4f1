using System.ComponentModel;
using EvteNex.ClientInterface.Client.Security.Authentication;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Authentication
{
    /// <summary>
    /// Represents a response to a authentication attempt.
    /// </summary>
    internal class AuthenticationResponse
    {
        /// <returns>the byte code enum type</returns>
        public static readonly AuthenticationResponse DENY =
            new AuthenticationResponse(TypeCode.DENY);

        /// <returns>the byte code enum type</returns>
        public static readonly AuthenticationResponse ABSTAIN =
            new AuthenticationResponse(TypeCode.ABSTAIN);

        /// <returns>the byte code enum type</returns>
        public static readonly AuthenticationResponse ALLOW =
            new AuthenticationResponse(TypeCode.ALLOW);

        /// <returns>the type of response, can be Abstain, Deny, Allow
        /// or AllowWithResult</returns>
        public TypeCode Type { get; private set; }

        /// <returns>the authentication result</returns>
        public IAuthenticationResult Result { get; private set; }

        /// <summary>
        /// Construct an instance if this object without an authentication result
        /// </summary>
        public AuthenticationResponse(
            TypeCode type,
            IAuthenticationResult authenticationResult = null)
        {
            // Result stays null for every type except ALLOW_WITH_RESULT, which is built through
            // Allow.
            this.Type = type;
            this.Result = authenticationResult;
        }

        /// <summary>
        /// Constructs an instance of this response with an allow authentication result
        /// </summary>
        public static AuthenticationResponse Allow(IAuthenticationResult result)
        {
            // Allow with a result always uses ALLOW_WITH_RESULT so the serialiser knows to write
            // the roles and properties.
            return new AuthenticationResponse(TypeCode.ALLOW_WITH_RESULT, result);
        }

        /// <summary>
        /// This authentication response is applied by invoking the relevant method on the
        /// IAuthenticationHandlerCallback
        /// </summary>
        public void Apply(IAuthenticationHandlerCallback callback)
        {
            // The switch maps the byte code back to the nested enum; the enum values match the
            // codes in TypeCode, so they must be kept in step.
            switch ((TypeCode.TypeCodeEnum)Type.Code)
            {
                case TypeCode.TypeCodeEnum.ALLOW:
                    callback.Allow();
                    break;
                case TypeCode.TypeCodeEnum.ALLOW_WITH_RESULT:
                    // Only this branch passes Result on to the callback; the other branches ignore
                    // it.
                    callback.Allow(Result);
                    break;
                case TypeCode.TypeCodeEnum.ABSTAIN:
                    callback.Abstain();
                    break;
                case TypeCode.TypeCodeEnum.DENY:
                    callback.Deny();
                    break;
            }
        }

        protected bool Equals(AuthenticationResponse other)
        {
            // Result is compared with object.Equals, so two plain responses with null results are
            // equal.
            return object.Equals(Type, other.Type) && object.Equals(Result, other.Result);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is AuthenticationResponse && Equals((AuthenticationResponse) obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(
                HashCode.INITIAL_HASH,
                Type,
                Result);
        }

        [Localizable(false)]
        public override string ToString()
        {
            // The result is appended only when present, for example
            // "AuthenticationResponse(ALLOW)" with no result.
            return string.Concat(
                GetType().Name,
                "(",
                Type,
                Result != null
                    ? string.Concat(", ", Result)
                    : string.Empty,
                ")");
        }
    }
}
