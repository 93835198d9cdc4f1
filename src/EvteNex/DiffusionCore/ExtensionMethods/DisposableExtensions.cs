using System;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.DiffusionCore.ExtensionMethods
{
    /// <summary>
    /// Extension methods for <see cref="IDisposable"/>.
    /// </summary>
    internal static class DisposableExtensions
    {
        /// <summary>
        /// Disposes an object without letting a failure escape: a <c>null</c> object is ignored and an
        /// exception from <see cref="IDisposable.Dispose"/> is dropped, unless it is fatal. This makes it
        /// safe to use on clean-up paths and on objects that may already have been disposed.
        /// </summary>
        public static void SafeDispose(this IDisposable disposable)
        {
            if (disposable == null)
            {
                return;
            }

            try
            {
                disposable.Dispose();
            }
            catch (Exception e) when (!e.IsFatal())
            {
                // Nothing more can be done with an object that failed to dispose.
            }
        }
    }
}
