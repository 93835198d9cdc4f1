/*
 * Holds a read-only map from string keys to session lock details. Equality and hashing are
 * computed from the map by helpers, not by reference.
 */
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore.Utilities;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class GetSessionLocksResult
    {
        public GetSessionLocksResult(IReadOnlyDictionary<string, ISessionLockDetails> details)
        {
            // The map reference is stored as given, so later changes made through a mutable
            // reference the caller kept show up here.
            Details = details;
        }

        public IReadOnlyDictionary<string, ISessionLockDetails> Details { get; }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            // A null or differently typed argument fails the as cast and yields false.
            var asOther = obj as GetSessionLocksResult;
            return asOther != null && EnumerableHelpers.SequenceEquals(Details, asOther.Details);
        }

        public override int GetHashCode()
        {
            return HashCode.GetValueHashCode(Details);
        }

        public override string ToString()
        {
            return "GetSessionLocksResult" +
                " [Details=" + (Details?.ToString()) +
                "]";
        }
    }
}
