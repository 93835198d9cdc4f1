using System;
using System.Collections.Generic;
using System.Linq;

using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// A class that constructs the parameters for requesting events
    /// from a session.
    /// </summary>
    public sealed class SessionEventParametersBuilder : ISessionEventParametersBuilder
    {
        /// <summary>
        /// Creates a new builder with no filter, no properties and no start time.
        /// </summary>
        public SessionEventParametersBuilder()
        {
        }

        /// <summary>
        /// Starts as an empty set, not null, because IsEqual treats null sets as unequal. With this
        /// default, two untouched builders compare equal and Build never passes a null set.
        /// </summary>
        private HashSet<string> theProperties = new HashSet<string>();

        private string theFilter;
        private DateTime? after;

        /// <summary>
        /// Sets the filter expression that determines which events to emit.
        /// </summary>
        ///<param name="filter">The filter expression to be used.</param>
        /// <returns>This <see cref="ISessionEventParametersBuilder"/> object for method chaining.</returns>
        public ISessionEventParametersBuilder Filter(string filter)
        {
            // Passing null clears any earlier filter.
            this.theFilter = filter;
            return this;
        }

        /// <summary>
        /// Sets the session properties requested with the events.
        /// </summary>
        ///<param name="properties">The properties to include with events.</param>
        /// <returns>This <see cref="ISessionEventParametersBuilder"/> object for method chaining.</returns>
        public ISessionEventParametersBuilder Properties(params string[] properties)
        {
            // Replaces the earlier set instead of adding to it, and duplicate names collapse into
            // one entry. Calling it with no arguments gives an empty set. A null array throws
            // ArgumentNullException from the HashSet constructor.
            this.theProperties = new HashSet<string>(properties);
            return this;
        }

        /// <summary>
        /// Sets the point in time after which events will be reported by the
        /// associated <see cref="ISessionEventStream"/>.
        /// </summary>
        ///<param name="time">The UTC time of the earliest events to be reported.</param>
        /// <returns>This <see cref="ISessionEventParametersBuilder"/> object for method chaining.</returns>
        public ISessionEventParametersBuilder After(DateTime? time)
        {
            // The time is stored as given, without conversion. Null removes the start time.
            this.after = time;
            return this;
        }

        /// <summary>
        /// Build parameters for requesting events from a session.
        /// </summary>
        /// <returns>The <see cref="ISessionEventParameters"/> used to request events from
        ///         a session.</returns>
        public ISessionEventParameters Build()
        {
            // The parameters hold this builder's current set. Properties only ever swaps in a new
            // set, so later calls on the builder do not change parameters already built.
            return new SessionEventParameters(theFilter, theProperties, after);
        }

        /// <summary>
        /// Hashing and equality mirror SessionEventParameters, so builders holding the same
        /// settings compare equal.
        /// </summary>
        override public int GetHashCode()
        {

            return HashCode.Combine(
                    theFilter?.GetHashCode() ?? 0,
                    HashCode.GetValueHashCode(theProperties?.OrderBy(property => property, StringComparer.Ordinal)),
                    after.GetHashCode()
            );
        }


        override public bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            if (!(obj is SessionEventParametersBuilder))
            {
                return false;
            }
            var that = obj as SessionEventParametersBuilder;
            if (that != null &&
                    this.theFilter == that.theFilter &&
                    this.IsEqual(this.theProperties, that.theProperties))
            {

                return this.after.Equals(that.after);
            }
            else
            {
                return false;
            }
        }

        private bool IsEqual(HashSet<string> list1, HashSet<string> list2)
        => (list1 == null || list2 == null) ? false : list1.SetEquals(list2);


        override public string ToString()
        {
            return "SessionEventParametersBuilder [Filter=" + theFilter + ", Properties=[" + String.Join(", ", theProperties) + "], After=" + after.ToString() + "]";
        }

    }
}
