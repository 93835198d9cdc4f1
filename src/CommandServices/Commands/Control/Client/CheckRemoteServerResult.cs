/*
 * Holds the outcome of checking one remote server: a connection state and a failure message, both
 * set once in the constructor. Equality, hashing and the text form are all derived from these two
 * values.
 */
using System.Text;
using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal sealed class CheckRemoteServerResult : ICheckRemoteServerResult
    {
        /// <see cref="ICheckRemoteServerResult.ConnectionState"/>
        public RemoteServerConnectionState ConnectionState { get; private set; }

        /// <see cref="ICheckRemoteServerResult.FailureMessage"/>
        public string FailureMessage { get; private set; }

        public CheckRemoteServerResult(RemoteServerConnectionState connectionState,
            string failureMessage)
        {
            ConnectionState = connectionState;
            FailureMessage = failureMessage;
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            if (obj == null) return false;
            // An exact runtime type check, so only another CheckRemoteServerResult can be equal.
            if (GetType() != obj.GetType()) return false;

            var asOther = (CheckRemoteServerResult)obj;
            return ConnectionState == asOther.ConnectionState &&
                FailureMessage.Equals(asOther.FailureMessage);
        }

        public override int GetHashCode()
        {
            // The hash works out to 31 * (31 * 1 + state hash) + message hash. With hashes 2 and
            // 5, the first step gives 33 and the second gives 1028.
            var prime = 31;
            var result = 1;
            result = prime * result + ConnectionState.GetHashCode();
            result = prime * result + FailureMessage.GetHashCode();
            return result;
        }

        public override string ToString()
        {
            var builder = new StringBuilder(60);
            builder = builder.Append("CheckRemoteServerResult [Connection State=");
            builder = builder.Append(ConnectionState);
            // A null or empty message leaves the failure part out, so the text shows only the
            // state inside the brackets.
            if (!string.IsNullOrEmpty(FailureMessage))
            {
                builder = builder.Append(", Failure Message=").Append(FailureMessage);
            }
            builder = builder.Append(']');
            return builder.ToString();
        }
    }
}
