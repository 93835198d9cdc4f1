/*
 * Sends security command scripts to a store-update service and reports the outcome through
 * callbacks. Each subclass chooses the service through UpdateStoreService. The plain-callback
 * overload passes the caller's callback as the context to the generic overload, and a shared
 * stateless adapter forwards each outcome back to it. A reply with no error reports means success,
 * a reply with reports means rejection, and a failed request means an error. The static helpers
 * quote strings and format bracketed lists, for subclasses that build script text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Security;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl
{
    internal abstract class SecurityStoreFeature : Feature, ISecurityStoreFeature
    {
        /// <summary>
        /// Holds no state, so one instance serves every call: the callback it forwards to arrives
        /// as the context argument.
        /// </summary>
        private static readonly UpdateStoreContextCallback
            updateStoreCallbackAdapter = new UpdateStoreContextCallback();

        /// <summary>
        /// Read on each call that has a non-empty script, so the subclass decides where scripts are
        /// sent.
        /// </summary>
        protected abstract Services.IServiceReference UpdateStoreService
        {
            get;
        }

        protected SecurityStoreFeature(ISession session, IInternalSession internalSession) : base(session, internalSession)
        {
        }

        /// <summary>
        /// Separates list items in RolesToString and PermissionsToString.
        /// </summary>
        private const char Space = '\u0020';

        /// <summary>
        /// QuoteAndEscape puts this before every quote or backslash inside the text.
        /// </summary>
        private const char Backslash = '\u005c';

        private const char SingleQuote = '\u0027';

        /// <inheritdoc />
        public void UpdateStore(string commandScript, IUpdateStoreCallback callback)
        {
            if (commandScript == null)
            {
                throw new ArgumentNullException(nameof(commandScript));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The caller's callback takes the context slot, and the shared adapter unwraps it on
            // each outcome.
            UpdateStore(commandScript, callback, updateStoreCallbackAdapter);
        }

        /// <inheritdoc />
        public void UpdateStore<TC>(string commandScript, TC context, IUpdateStoreContextCallback<TC> callback)
        {
            if (commandScript == null)
            {
                throw new ArgumentNullException(nameof(commandScript));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // Null was rejected above, so this catches only the empty script. Success is reported
            // at once and no request is sent, as happens for the text of an empty script builder.
            if (string.IsNullOrEmpty(commandScript))
            {
                callback.OnSuccess(context);
                return;
            }

            // Transport failures become an ErrorReason through OnError. A reply is split by
            // whether it carries error reports.
            UpdateStoreService.SendRequest(
                new SecurityCommandScript(commandScript),
                new Services.ReferenceCallback<SecurityCommandScriptResult>(
                    (rc, response) =>
                    {
                        var errors = response.Errors;
                        // With no error reports the whole script counts as applied. Otherwise the
                        // reports go unchanged to OnRejected.
                        if (errors.Count == 0)
                        {
                            callback.OnSuccess(context);
                        }
                        else
                        {
                            callback.OnRejected(context, errors);
                        }
                    },
                    (rc, error) => callback.OnError(
                        context, Internal.Services.ErrorReasonUtilities.ExceptionToErrorReason(error))));
        }

        /// <summary>
        /// Quote the string and escape any quotes and backslashes in it.
        /// </summary>
        /// <param name="s">the string</param>
        /// <returns>the quoted string</returns>
        public static string QuoteAndEscape(string s)
        {
            var sb = new StringBuilder((int) (s.Length + 1.1));
            sb.Append(SingleQuote);
            // Fast path: text with no quote or backslash is only wrapped, so ab becomes 'ab'.
            // Otherwise each quote or backslash gets a backslash in front, so it's becomes
            // 'it\'s'. The argument must not be null, because s.Length is read first.
            if ((s.IndexOf(SingleQuote) < 0) && (s.IndexOf(Backslash) < 0))
            {
                sb.Append(s);
            }
            else
            {
                foreach (var ch in s)
                {
                    if ((ch == SingleQuote) || (ch == Backslash))
                    {
                        sb.Append(Backslash);
                    }

                    sb.Append(ch);
                }
            }

            sb.Append(SingleQuote);
            return sb.ToString();
        }

        /// <summary>
        /// Format the roles as a bracketed list of quoted roles.
        /// </summary>
        /// <param name="roles">the roles</param>
        /// <returns>the formatted roles</returns>
        public static string RolesToString(IEnumerable<string> roles)
        {
            var sb = new StringBuilder();
            sb.Append('\u005b');
            var first = true;
            // Every item is quoted and escaped, and items are separated by single spaces with none
            // at either end. Roles a and b give ['a' 'b'], and an empty sequence gives [].
            foreach (var role in roles)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    sb.Append(Space);
                }

                sb.Append(QuoteAndEscape(role));
            }

            sb.Append('\u005d');
            return sb.ToString();
        }

        /// <summary>
        /// Format the permissions as a bracketed list.
        /// </summary>
        /// <param name="permissions">the permissions</param>
        /// <typeparam name="T">the permission type</typeparam>
        /// <returns>the formatted permissions</returns>
        public static string PermissionsToString<T>(IEnumerable<T> permissions)
        {
            var sb = new StringBuilder();
            sb.Append('\u005b');
            var first = true;
            // Same layout as RolesToString, but each item is written by its own ToString with no
            // quoting or escaping.
            foreach (var permission in permissions)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    sb.Append(Space);
                }

                sb.Append(permission.ToString());
            }

            sb.Append('\u005d');
            return sb.ToString();
        }

        /// <summary>
        /// Unwraps the context back into the caller's plain callback for each of the three
        /// outcomes.
        /// </summary>
        private class UpdateStoreContextCallback : IUpdateStoreContextCallback<IUpdateStoreCallback>
        {
            public void OnError(IUpdateStoreCallback callback, ErrorReason errorReason)
            {
                callback.OnError(errorReason);
            }

            public void OnSuccess(IUpdateStoreCallback callback)
            {
                callback.OnSuccess();
            }

            public void OnRejected(IUpdateStoreCallback callback, IReadOnlyCollection<IErrorReport> errors)
            {
                callback.OnRejected(errors);
            }
        }
    }
}
