/*
 * Builds primary-initiator remote server definitions. The only state the builder holds is a retry
 * delay. On Build, the name, each URL and the connector are trimmed and checked, then passed with
 * the current delay to RemoteServerDefinition.CreatePrimaryDefinition. The name and URL checks
 * come from the RemoteServerBuilder base, while the connector check is local. The delay persists
 * across Build calls until RetryDelay or Reset changes it, so one builder can produce several
 * definitions with the same delay.
 */
using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    public class PrimaryInitiatorBuilder : RemoteServerBuilder<IPrimaryInitiatorBuilder>, IPrimaryInitiatorBuilder
    {
        /// <summary>
        /// This default matches the fallback that RemoteServer.RetryDelay returns when the
        /// RETRY_DELAY option is absent.
        /// </summary>
        private int retryDelay = 1000; // 1 second
        
        public PrimaryInitiatorBuilder()
            : base(RemoteServerType.PRIMARY_INITIATOR)
        {
        }

        /// <summary>
        /// Validate connector.
        /// </summary>
        /// <param name="connector">the connector</param>
        /// <returns>the validated connector</returns>
        private static string ValidateConnector(string connector)
        {
            if (connector == null)
            {
                throw new ArgumentNullException("connector", "connector is null");
            }

            // The trimmed form is what gets stored, so "  c1 " becomes "c1", and a whitespace-only
            // connector trims to length 0 and is rejected.
            string trimmedConnector = connector.Trim();
            if (trimmedConnector.Length == 0)
            {
                throw new ArgumentException("Non whitespace connector must be supplied");
            }

            return trimmedConnector;
        }

        /// <inheritdoc/>
        public IPrimaryInitiatorBuilder RetryDelay(int delay)
        {
            // Zero is accepted and only negatives are rejected; the builder returns itself so that
            // calls can be chained.
            if (delay < 0)
            {
                throw new ArgumentException("delay is invalid");
            }
            this.retryDelay = delay;
            return this;
        }

        /// <inheritdoc/>
        public override IPrimaryInitiatorBuilder Reset()
        {
            // Only the delay is restored, because it is this builder's sole state; the server type
            // set in the constructor is unchanged.
            retryDelay = 1000;
            return this;
        }

        /// <inheritdoc/>
        public IPrimaryInitiator Build(string name, List<string> urls, string connector)
        {
            // Null is checked here because ValidateUrls reads urls.Count first. Arguments are
            // evaluated left to right (name, urls, connector), so when several are bad, the name
            // error is the one thrown.
            if (urls == null)
            {
                throw new ArgumentNullException("urls", "urls is null");
            }

            return RemoteServerDefinition.CreatePrimaryDefinition(ValidateName(name), ValidateUrls(urls),
                retryDelay, ValidateConnector(connector));
        }

        /// <summary>
        /// Validate a collection of URLs.
        /// </summary>
        /// <param name="urls">URLs to validate</param>
        /// <returns>a new list containing the validated URLs</returns>
        private List<string> ValidateUrls(List<string> urls)
        {
            if (urls.Count == 0)
            {
                throw new ArgumentException("urls is empty");
            }

            // The URLs are copied into a new list, so later changes to the caller's list do not
            // reach the definition; the first bad URL throws and nothing is built.
            List<string> newUrls = new List<string>();
            foreach (var url in urls)
            {
                newUrls.Add(ValidateUrl(url));
            }

            return newUrls;
        }

        public override int GetHashCode()
        {
            return retryDelay.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            // Two builders with the same delay compare equal, and GetHashCode uses that same
            // single field, so equal builders hash alike.
            if (!(obj is PrimaryInitiatorBuilder other))
            {
                return false;
            }

            return retryDelay == other.retryDelay;
        }
    }
}
