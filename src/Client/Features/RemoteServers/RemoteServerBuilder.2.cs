/*
 * Shared base for remote server builders. It stores the server type fixed at construction and
 * supplies the name and URL checks that subclass Build methods run before creating definitions.
 * Subclasses implement Reset and return themselves typed as T for chaining. Equality and hashing
 * here consider only the server type.
 */
using System;
using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// Base class for remote server builders
    /// </summary>
    /// <typeparam name="T">type of builder</typeparam>
    public abstract class RemoteServerBuilder<T> : IRemoteServerBuilder<T>
    {

        /// <inheritdoc/>
        public RemoteServerType RemoteServerType { get; private set; }

        protected RemoteServerBuilder(RemoteServerType type)
        {
            // Set once here; each concrete builder passes its own fixed kind.
            RemoteServerType = type;
        }

        /// <inheritdoc/>
        public abstract T Reset();

        /// <inheritdoc/>
        public override string ToString()
        {
            return RemoteServerType + " Builder";
        }

        /// <summary>
        /// Validate a remote server name.
        /// </summary>
        /// <param name="name">the name of the remote server</param>
        /// <returns>the validated name of the remote server</returns>
        internal static string ValidateName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name", "name is null");
            }

            // For example, "  main " is returned as "main".
            string trimmedName = name.Trim();
            if (trimmedName.Length == 0)
            {
                throw new ArgumentException("Non whitespace name must be supplied");
            }

            return trimmedName;
        }

        /// <summary>
        /// Validate a remote server URL.
        /// </summary>
        /// <param name="url">the URL</param>
        /// <returns>the validated URL</returns>
        internal string ValidateUrl(String url)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url", "url is null");
            }

            string trimmedUrl = url.Trim();
            if (trimmedUrl.Length == 0)
            {
                throw new ArgumentException("Non whitespace url must be supplied");
            }

            Uri uri;
            try
            {
                // The Uri constructor throws for relative or malformed text, which is reported as
                // an ArgumentException with a fixed message.
                uri = new Uri(trimmedUrl);
            }
            catch (Exception _)
            {
                throw new ArgumentException("Invalid url");
            }

            string scheme = (uri.IsFile ? uri : new Uri(uri, "/diffusion/")).Scheme
                .ToLower();
            if (scheme != "ws" && scheme != "wss")
            {
                throw new ArgumentException("Transport for url " + url + " must be ws or wss");
            }

            // The trimmed text is returned, not the parsed Uri.
            return trimmedUrl;
        }

        public override int GetHashCode()
        {
            return RemoteServerType.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            // Any builder of the same generic type with the same server type is equal at this
            // level; subclasses override this to add their own fields.
            if (!(obj is RemoteServerBuilder<T> other))
            {
                return false;
            }

            return RemoteServerType == other.RemoteServerType;
        }

    }
}
