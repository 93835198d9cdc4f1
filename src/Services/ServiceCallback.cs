/*
 * Lets a service callback complete at most once. Respond and Fail both claim the completed flag
 * before calling the subclass hook, and any later call on either throws InvalidOperationException
 * without running a hook.
 */
using System;
using EvteNex.ClientInterface.Client.Callbacks;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// This is a helper class to ensure the client only responds once.
    /// </summary>
    internal abstract class ServiceCallback : IServiceCallback
    {
        private int completed;

        public void Respond(object response)
        {
            SetCompleted("respond");
            OnRespond(response);
        }

        public void Fail(ErrorReason errorReason, string description)
        {
            SetCompleted("fail");

            // A null or empty description is replaced by the reason's own description, so OnFail
            // always gets the reason text at minimum.
            description = string.IsNullOrEmpty(description)
                              ? errorReason.Description
                              : description;

            OnFail(errorReason, description);
        }

        private void SetCompleted(string action)
        {
            // Exchange stores 1 and returns the previous value, so only one caller, even among
            // racing threads, sees 0. For example, calling Fail after Respond sees 1 and throws,
            // and OnFail is never called.
            if (System.Threading.Interlocked.Exchange(ref completed, 1) == 1)
            {
                throw new InvalidOperationException(string.Format("Can't {0} as callback is complete - {1}.", action, this));
            }
        }

        protected abstract void OnFail(ErrorReason errorReason, string description);

        protected abstract void OnRespond(object response);
    }
}
