/*
 * Carries the outcome of registering a session event listener as a collection of error reports,
 * and an empty collection means success. Two results are equal when they hold equal reports in the
 * same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    internal class SessionEventListenerRegistrationResult
    {
        /// <summary>
        /// Each access builds a new result with an empty error list, so compare it with Equals
        /// rather than by reference.
        /// </summary>
        public static SessionEventListenerRegistrationResult SUCCESS { get { return new SessionEventListenerRegistrationResult(new List<IErrorReport>()); } }

        public IReadOnlyCollection<IErrorReport> Errors { get; }

        public SessionEventListenerRegistrationResult(IReadOnlyCollection<IErrorReport> errors)
        {
            Errors = errors ?? throw new ArgumentNullException(nameof(errors));
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj is SessionEventListenerRegistrationResult result &&
                Errors.SequenceEqual(result.Errors);
        }

        public override int GetHashCode() => HashCode.GetValueHashCode(Errors);

        public override string ToString() => string.Join(", ", Errors.Select(x => x.ToString()));
    }
}
