namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// The server repository update script to be sent to the server.
    /// </summary>
    /// <since>5.3</since>
    internal class SecurityCommandScript : AbstractWrapper<string>
    {
        /// <summary>
        /// Constructor for a script for the Security command.
        /// </summary>
        /// <param name="script">The script to send to the Diffusion Security Service.</param>
        public SecurityCommandScript(string script) : base(script) { }

        /// <summary>
        ///A method to get the script in the message.
        /// </summary>
        /// <returns>The script in the message.</returns>
        public string GetScript() {
            // Returns the wrapped script string as passed to the constructor.
            return Wrapped;
        }
    }
}
