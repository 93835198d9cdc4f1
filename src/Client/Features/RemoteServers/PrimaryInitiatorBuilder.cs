using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// Client interface to a primary initiator builder.
    /// </summary>
    public class PrimaryInitiatorBuilder :
        RemoteServerBuilder<IPrimaryInitiatorBuilder>, IPrimaryInitiatorBuilder
    {
        /// <summary>
        /// The retry delay in milliseconds.
        /// </summary>
        private int retryDelay = 1000;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public PrimaryInitiatorBuilder() :
            base(RemoteServerType.PRIMARY_INITIATOR)
        {
        }

        /// <summary>
        /// Validates the connector name.
        /// </summary>
        ///
        /// <param name="connector"> the connector name </param>
        ///
        /// <returns> the trimmed connector name </returns>
        private static string ValidateConnector(string connector)
        {
            // Same rules as ValidateName: null, empty and whitespace-only connectors are rejected,
            // and the trimmed value is returned.
            if (connector == null)
            {
                throw new ArgumentNullException(
                    nameof(connector), "connector is null");
            }
            string connectorTrimmed = connector.Trim();
            if (connectorTrimmed.Length == 0)
            {
                throw new ArgumentException(
                    "Non whitespace connector must be supplied");
            }
            return connectorTrimmed;
        }

        /// <summary>
        /// Sets the retry delay.
        /// </summary>
        ///
        /// <param name="delay"> The retry delay </param>
        ///
        /// <returns> T the same object with which the method was invoked </returns>
        public IPrimaryInitiatorBuilder RetryDelay(int delay)
        {
            // Zero is allowed. Unlike the secondary timeouts, there is no upper cap.
            if (delay < 0)
            {
                throw new ArgumentException(
                    "delay is invalid");
            }

            this.retryDelay = delay;

            return this;
        }

        /// <summary>
        /// Resets back to initial state.
        /// </summary>
        ///
        /// <returns> T the same object with which the method was invoked </returns>
        public override IPrimaryInitiatorBuilder Reset()
        {
            // Restores the 1000 ms default, which matches the fallback in RemoteServer.RetryDelay.
            retryDelay = 1000;
            return this;
        }

        /// <summary>
        /// Builds a primary initiator remote server.
        /// </summary>
        ///
        /// <param name="name"> The name of the remote server </param>
        /// <param name="urls"> The initiator URLs </param>
        /// <param name="connector"> The connector name </param>
        ///
        /// <returns> The primary initiator remote server </returns>
        public IPrimaryInitiator Build(
            string name,
            List<string> urls,
            string connector)
        {
            // Checked before ValidateUrls, which reads urls.Count. After this check, the name,
            // URLs and connector are validated in argument order.
            if (urls == null)
            {
                throw new ArgumentNullException(
                    nameof(urls), "urls is null");
            }

            return RemoteServerDefinition.CreatePrimaryDefinition(
                ValidateName(name),
                ValidateUrls(urls),
                retryDelay,
                ValidateConnector(connector));
        }

        /// <summary>
        /// Validates a sequence of urls.
        /// </summary>
        ///
        /// <param name="urls"> The urls to validate </param>
        /// 
        /// <returns> Valid urls </returns>
        private List<string> ValidateUrls(List<string> urls)
        {
            // At least one URL is required.
            if (urls.Count == 0)
            {
                throw new ArgumentException(
                    "urls is empty");
            }

            // A new list is built, so the caller's list is not kept. Duplicates and order are
            // preserved, and a null entry throws ArgumentNullException.
            List<string> validUrls = new List<string>();
            foreach (string url in urls)
            {
                validUrls.Add(ValidateUrl(url));
            }
            
            return validUrls;
        }

        /// <summary>
        /// Gets a hash code for this instance.
        /// </summary>
        ///
        /// <returns> the hash code for this instance </returns>
        public override int GetHashCode()
        {
            // Only the retry delay is hashed, matching Equals.
            return retryDelay.GetHashCode();
        }

        /// <summary>
        /// Determines whether this instance equals the supplied object.
        /// </summary>
        ///
        /// <param name="obj"> the object to check for equality </param>
        /// 
        /// <returns> true if the supplied object equals this object </returns>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            if (!(obj is PrimaryInitiatorBuilder))
            {
                return false;
            }

            PrimaryInitiatorBuilder other = (PrimaryInitiatorBuilder) obj;
            
            return retryDelay == other.retryDelay;
        }
    }
}
