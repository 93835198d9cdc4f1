/*
 * Holds the filter, requested session properties and optional start time built by
 * SessionEventParametersBuilder, and gives them value equality. Equals compares the filter, the
 * properties as a set, and the time. The hash sorts the properties ordinally first, so sets
 * holding the same strings in any enumeration order hash the same, which matches Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    internal sealed class SessionEventParameters : ISessionEventParameters
    {
        /// <summary>
        /// This constructor will be called by <see cref="SessionEventParametersBuilder.Build()"/>.
        /// </summary>
        public SessionEventParameters(string filter, System.Collections.Generic.HashSet<string> properties, DateTime? after)
        {
            this.Filter = filter;
            this.Properties = properties;
            this.After = after;
        }


        public string Filter
        {
            get;
        }

        public HashSet<string> Properties
        {
            get;
        }

        public DateTime? After
        {
            get;
        }

        override public int GetHashCode()
        {
            // Example: the property sets {"b","a"} and {"a","b"} are both hashed as a, b; a null
            // filter contributes 0.
            return HashCode.Combine(
                    Filter?.GetHashCode() ?? 0,
                    HashCode.GetValueHashCode(Properties?.OrderBy(property => property, StringComparer.Ordinal)),
                    After.GetHashCode()
            );
        }

        override public bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            // The type test also rejects null, so the cast below cannot fail.
            if (!(obj is SessionEventParameters))
            {
                return false;
            }
            var that = (SessionEventParameters)obj;
            if (this.Filter == that.Filter &&
                    this.IsEqual(this.Properties, that.Properties))
            {

                // This uses nullable equality: two absent times are equal, and an absent time
                // never equals a present one.
                return this.After.Equals(that.After);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Two null sets are never equal here. Non-null sets are compared as sets, regardless of
        /// enumeration order.
        /// </summary>
        private bool IsEqual(HashSet<string> list1, HashSet<string> list2)
        => (list1 == null || list2 == null) ? false : list1.SetEquals(list2);


        override public string ToString()
        {
            // Join renders Properties in the set's own enumeration order, which need not be
            // sorted.
            return "SessionEventParameters [Filter=" + Filter + ", Properties=[" + String.Join(", ", Properties) + "], After=" + After.ToString() + "]";
        }

    }

}
