using System;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// A command script. This is used to submit scripts to the server for
    /// execution.
    /// </summary>
    internal sealed class SecurityCommandScript
    {
        /// <summary>
        /// The script content.
        /// </summary>
        public string Script { get; }

        /// <summary>
        /// The script must not be null, which keeps Equals and GetHashCode free of null checks.
        /// </summary>
        public SecurityCommandScript(string script)
        {
            Script = script ?? throw new ArgumentNullException(nameof(script));
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return obj is SecurityCommandScript script && Script == script.Script;
        }

        public override int GetHashCode()
        {
            return Script.GetHashCode();
        }

        public override string ToString()
        {
            // Returns the raw script text, so anything that logs this object logs the whole
            // script.
            return Script;
        }
    }
}
