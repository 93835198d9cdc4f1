/*
 * Models the decision sent back for one authentication request: a response type plus an
 * authentication result, which only allow-with-result carries. Deny, abstain and plain allow are
 * shared instances created lazily and hold no result, while AllowWithResult builds a new instance
 * on each call.
 */
using System;
using EvteNex.ClientInterface.Client.Security.Authentication;

namespace EvteNex.ClientInterface.Authentication {
    /// <summary>
    /// Response to an authentication request that is passed back over the
    /// network in response to an authentication request.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class AuthenticationResponse {

        /// <summary>
        /// An instance representing DENY.
        /// </summary>
        public static readonly Lazy<AuthenticationResponse> DENY = new Lazy<AuthenticationResponse>(
            () => new AuthenticationResponse(ResponseType.DENY, null));

        /// <summary>
        /// An instance representing ABSTAIN.
        /// </summary>
        public static readonly Lazy<AuthenticationResponse> ABSTAIN = new Lazy<AuthenticationResponse>(
            () => new AuthenticationResponse(ResponseType.ABSTAIN, null));

        /// <summary>
        /// An instance representing ALLOW.
        /// </summary>
        public static readonly Lazy<AuthenticationResponse> ALLOW = new Lazy<AuthenticationResponse>(
            () => new AuthenticationResponse(ResponseType.ALLOW, null));


        /// <summary>
        /// The null check runs inside the argument list, so a null result throws
        /// ArgumentNullException before any instance exists.
        /// </summary>
        public static AuthenticationResponse AllowWithResult(IAuthenticationResult result) {
            return new AuthenticationResponse(
                ResponseType.ALLOW_WITH_RESULT,
                result ?? throw new ArgumentNullException(nameof(result)));
        }

        public ResponseType Type { get; }

        /// <summary>
        /// Null for the three shared instances; only AllowWithResult sets it.
        /// </summary>
        public IAuthenticationResult Result { get; }

        /// <summary>
        /// Private, so instances come only from the three shared values and AllowWithResult.
        /// </summary>
        private AuthenticationResponse(ResponseType type, IAuthenticationResult authenticationResult) {
            Type = type;
            Result = authenticationResult;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) {
                return true;
            }

            var that = obj as AuthenticationResponse;
            return that != null
                   && Type == that.Type
                   && Result.Equals(that.Result);
        }

        public override int GetHashCode() {
            // A null result contributes 0, so the shared instances hash on their type alone.
            return HashCode.Combine(Type.GetHashCode(), Result?.GetHashCode() ?? 0);
        }

        public override string ToString() {
            // The doubled braces are literal braces in the format string, and a null Result
            // formats as empty text.
            return string.Format("{{ Type={0}, Result={1} }}", Type, Result);
        }
    }
}
