/*
 * Represents a session-scoped request that sets some properties and removes others. Equality and
 * hashing combine the base session details with the contents of both collections, and the string
 * form appends both collections after the base text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Represents a request to the server to change the properties for a given <see cref="EvteNex.ClientInterface.Session.SessionId" />
    /// </summary>
    internal sealed class SetSessionPropertiesRequest : AbstractSessionIdRequest
    {
        /// <summary>
        /// The new values for the properties in the session
        /// </summary>
        public IReadOnlyDictionary<string, string> OverwriteProperties { get; }

        /// <summary>
        /// A list of property keys to remove
        /// </summary>
        public IReadOnlyList<string> RemoveProperties { get; }

        public SetSessionPropertiesRequest(IInternalSessionId sessionId, IReadOnlyDictionary<string, string> overwriteProperties, IReadOnlyList<string> removeProperties) : base(sessionId)
        {
            this.OverwriteProperties = overwriteProperties;
            this.RemoveProperties = removeProperties;
        }

        public override int GetHashCode()
        {
            // Both collections must be non-null, as they are hashed and compared without null
            // checks.
            return HashCode.Combine(
                base.GetHashCode(),
                HashCode.GetKeyValueHashCode(this.OverwriteProperties),
                HashCode.GetValueHashCode(this.RemoveProperties)
                                   );
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var that = obj as SetSessionPropertiesRequest;
            // Dictionary contents are compared without regard to order: equal counts plus an empty
            // Except mean every key-value pair matches, so {a:1,b:2} equals {b:2,a:1}. The remove
            // list must match element by element, in order.
            return that != null && base.Equals(obj)
                                && this.OverwriteProperties.Count == that.OverwriteProperties.Count
                                && !this.OverwriteProperties.Except(that.OverwriteProperties).Any()
                                && this.RemoveProperties.SequenceEqual(that.RemoveProperties);
        }

        protected override void AppendStringDetails(StringBuilder result)
        {
            base.AppendStringDetails(result);
            result.Append(", ").Append(this.OverwriteProperties.ToElementString());
            result.Append(", ").Append(this.RemoveProperties.ToElementString());
        }
    }
}
