using System;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{

    /// <summary>
    /// Set Client Queue Conflation Filter request.
    /// </summary>
    ///
    /// <since>5.5</since>
    internal sealed class SetClientQueueConflationFilterRequest
    {
        /// <summary>
        /// Constructs the request.
        /// </summary>
        /// <param name="filter">Identifies clients to be changed</param>
        /// <param name="conflate">Is conflation required</param>
        public SetClientQueueConflationFilterRequest(string filter, bool conflate)
        {
            Filter = filter;
            Conflate = conflate;
        }

        /// <summary>
        /// Gets the filter.
        /// </summary>
        public string Filter { get; }

        /// <summary>
        /// Conflate is required.
        /// </summary>
        public bool Conflate { get; private set; }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // A null Filter throws here and in Equals, so the filter must not be null once the
            // request is hashed or compared.
            return HashCode.Combine(new int[] { Filter.GetHashCode(), Conflate.GetHashCode() });
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if ( obj == this )
            {
                return true;
            }

            var other = obj as SetClientQueueConflationFilterRequest;

            return other != null && Filter.Equals(other.Filter) && Conflate.Equals(other.Conflate);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Filter and conflate flag are run together with no separator, e.g. "a" and True give
            // "SetClientQueueConflationFilterRequest[aTrue]".
            return string.Format("{0}[{1}{2}]", nameof(SetClientQueueConflationFilterRequest), Filter,
                Conflate);
        }
    }

    /// <summary>
    /// Close Client Filter request.
    /// </summary>
    ///
    /// <since>5.6</since>
    internal sealed class CloseClientFilterRequest
    {
        /// <summary>
        /// Constructs the request.
        /// </summary>
        /// <param name="filter">Identifies clients to be closed</param>
        public CloseClientFilterRequest(string filter)
        {
            Filter = filter;
        }

        /// <summary>
        /// Gets the filter.
        /// </summary>
        public string Filter { get; }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // A null Filter throws here and in Equals.
            return HashCode.Combine(new int[] { Filter.GetHashCode() });
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if ( obj == this )
            {
                return true;
            }

            var other = obj as CloseClientFilterRequest;

            return other != null && Filter.Equals(other.Filter);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format("{0}[{1}]", nameof(CloseClientFilterRequest), Filter);
        }
    }
}
