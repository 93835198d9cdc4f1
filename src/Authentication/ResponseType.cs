using System;

namespace EvteNex.ClientInterface.Authentication
{
    /// <summary>
    /// Describes the variety of authentication responses which may be expected.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal enum ResponseType
    {
        /// <summary>
        /// The generated response was deny.
        /// </summary>
        DENY = 0,

        /// <summary>
        /// The generated response was abstain.
        /// </summary>
        ABSTAIN = 1,

        /// <summary>
        /// The generated response was allow.
        /// </summary>
        ALLOW = 2,

        /// <summary>
        /// The generated response was allow with result.
        /// </summary>
        ALLOW_WITH_RESULT = 3
    }
}
