using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Security.Authentication
{
    /// <summary>
    /// A source of data about an authentication result. This interface is not
    /// designed to be directly implemented but instead is provided with
    /// an existing implementation.
    /// </summary>
    /// <seealso cref="IAuthenticationResult"/>
    [Obsolete("Not needed for the new IAuthenticator interface. This interface will be removed in a future release.")]
    public interface IAuthenticationResultSource : IAuthenticationResult
    {
        /// <summary>
        /// Modify an authentication result with additional roles. An implementation can choose
        /// to either create a new instance on every invocation or manage the state internally.
        /// </summary>
        /// <param name="roles">The additional roles to add to the existing set.</param>
        /// <returns>An authentication result containing the current and new roles.</returns>
        IAuthenticationResultSource WithRoles(params string[] roles);

        /// <summary>
        /// Modify an authentication result with an additional property. An implementation can choose
        /// to either create a new instance on every invocation or manage the state internally.
        /// </summary>
        /// <param name="key">The key identifying the property to add.</param>
        /// <param name="value">The value of the property to add.</param>
        /// <returns>An authentication result containing the current and new properties.</returns>
        IAuthenticationResultSource WithProperty(string key, string value);

        /// <summary>
        /// Modify an authentication result with many additional properties. An implementation can choose
        /// to either create a new instance on every invocation or manage the state internally.
        /// </summary>
        /// <param name="properties">The properties to add.</param>
        /// <returns>An authentication result containing the current and new properties.</returns>
        IAuthenticationResultSource WithProperties(IReadOnlyDictionary<string, string> properties);
    }
}
