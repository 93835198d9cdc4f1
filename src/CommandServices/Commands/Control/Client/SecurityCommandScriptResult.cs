using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// The results of a server repository update script to be sent to the server.
    /// </summary>
    /// <since>5.3</since>
    internal class SecurityCommandScriptResult : AbstractWrapper<List<IErrorReport>>
    {
        /// <summary>
        /// Constructor for a script result for the Security command.
        /// </summary>
        /// <param name="errors">The list of errors from the Diffusion Security Service.</param>
        public SecurityCommandScriptResult(List<IErrorReport> errors) : base(errors) { }

        /// <summary>
        ///A method to get the list of errors in the message.
        /// </summary>
        /// <returns>The list of errors in the message.</returns>
        public List<IErrorReport> GetErrors() {
            // Returns the wrapped list itself, so changes made through it are seen by every holder
            // of this result.
            return Wrapped;
        }
    }
}
