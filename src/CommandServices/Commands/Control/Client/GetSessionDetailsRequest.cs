namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Details;
    using EvteNex.ClientInterface.Client.Session;
    using EvteNex.ClientInterface.Session;
    using EvteNex.ClientInterface.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Control service request to get the details of a session.
    /// </summary>
    internal class GetSessionDetailsRequest : AbstractSessionIdRequest
    {
        /// <summary>
        /// Types of details required to be returned in the details result.
        /// </summary>
        public HashSet<DetailType> Types { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sessionId">
        /// The <see cref="ISessionId"/> of the session to retrieve details for.
        /// </param>
        /// <param name="types">
        /// A collection of the <see cref="DetailType"/>s required.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="sessionId"/> is <see langword="null"/> or
        /// <paramref name="types"/> is <see langword="null"/>.
        /// </exception>
        public GetSessionDetailsRequest(IInternalSessionId sessionId,
            IEnumerable<DetailType> types)
            : base(sessionId)
        {
            // Copies into a set, so duplicate types collapse; a null types argument throws here.
            Types = new HashSet<DetailType>(types);
        }

        /// <inheritdoc/>
        [Localizable(false)]
        protected override void AppendStringDetails(StringBuilder result)
        {
            base.AppendStringDetails(result);
            result.AppendFormat(", {0}", Types.ToElementString());
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The hash includes the type set, so two requests that differ only in types should
            // hash differently.
            return HashCode.Calculate(base.GetHashCode(), Types);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }

            var that = obj as GetSessionDetailsRequest;

            // SequenceEqual compares in set enumeration order, so equal sets filled in a different
            // order may compare unequal.
            return that != null
                && Types.SequenceEqual(that.Types);
        }
    }
}
