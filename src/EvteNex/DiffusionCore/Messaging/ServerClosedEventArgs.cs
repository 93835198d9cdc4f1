/*
 * Event data describing why the connection to the server closed. It keeps the server details and
 * connector state, and the constructor rewrites the state's Details into a readable sentence. The
 * rewrite goes through the ConnectionState property onto the passed-in object itself, so any other
 * holder of that state sees the new Details. Client is left unset by the constructor.
 */
#region

using System;
using System.Net.Sockets;
using EvteNex.DiffusionCore.Connection;

#endregion

namespace EvteNex.DiffusionCore.Messaging
{
    internal class ServerClosedEventArgs : EventArgs
    {
        public object Client { get; set; }
        public ServerDetails ServerDetails { get; private set; }
        public DiffusionConnectorState ConnectionState { get; private set; }

        public ServerClosedEventArgs(ServerDetails serverDetails, DiffusionConnectorState connectionState)
        {
            this.ServerDetails = serverDetails;
            this.ConnectionState = connectionState;
            this.CreateDetailsMessage(this.ConnectionState);
        }

        private void CreateDetailsMessage(DiffusionConnectorState state)
        {
            if (state.SocketState != null)
            {
                // Any earlier Details is discarded once a socket error is present, and the known
                // cases below prepend a sentence to this suffix. For TimedOut the result is "The
                // connection from this client to the Diffusion server has timed out.  Actual
                // error: 'TimedOut'.", where the double space comes from the suffix.
                ConnectionState.Details = string.Format("  Actual error: '{0}'.", state.SocketState.Value);
                switch (state.SocketState)
                {
                    case SocketError.ConnectionAborted:
                        this.ConnectionState.Details = this.ConnectionState.Details.Insert(0, "The connection from this client to the Diffusion server was aborted.");
                        break;
                    case SocketError.ConnectionReset:
                        this.ConnectionState.Details = this.ConnectionState.Details.Insert(0, "The connection from this client to the Diffusion server was reset.");
                        break;
                    case SocketError.ConnectionRefused:
                        this.ConnectionState.Details = this.ConnectionState.Details.Insert(0, "The connection from this client to the Diffusion server was refused.");
                        break;
                    case SocketError.NoData:
                        this.ConnectionState.Details = this.ConnectionState.Details.Insert(0, "The connection from this client to the Diffusion server was terminated remotely, probably by the Diffusion server itself.");
                        break;
                    case SocketError.TimedOut:
                        this.ConnectionState.Details = this.ConnectionState.Details.Insert(0, "The connection from this client to the Diffusion server has timed out.");
                        break;
                    case SocketError.NetworkDown:
                        this.ConnectionState.Details = this.ConnectionState.Details.Insert(0, "The connection from this client to the Diffusion server has been lost due to a networking error.");
                        break;
                    default:
                        // Unlisted errors replace the whole text, so the "Actual error" suffix is
                        // not kept. For example, HostUnreachable gives a message ending in "with
                        // the error: HostUnreachable".
                        this.ConnectionState.Details = "The connection from this client to the Diffusion server has been terminated with the error: " + state.SocketState;
                        break;
                }
            }
            else
            {
                // With no socket error, empty Details means a deliberate close. Existing text is
                // kept as the reason, placed after a "has failed" prefix.
                if (String.IsNullOrEmpty(this.ConnectionState.Details))
                    this.ConnectionState.Details = "The connection from this client to the Diffusion server was explicitly closed.";
                else
                    this.ConnectionState.Details = this.ConnectionState.Details.Insert(0,"The connection from this client to the Diffusion server has failed.  Reason: ");
            }
        }
    }
}
