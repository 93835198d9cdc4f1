using System;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Callbacks {
    /// <summary>
    /// Specification of a registration.
    /// </summary>
    internal sealed class Registration : IRegistration {

        private readonly Func<Task<object>> onCloseFunction;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="onCloseFunction">
        /// function to close the registration; must not be null
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// if <code>onCloseFunction</code> is null
        /// </exception>
        public Registration(Func<Task<object>> onCloseFunction) {
            // A null function is rejected here, so CloseAsync cannot fail with a null reference
            // later.
            this.onCloseFunction = onCloseFunction ?? throw new ArgumentNullException(nameof(onCloseFunction));
        }

        /// <inheritdoc/>
        public Task<object> CloseAsync() {
            // Each call runs the close function again; the task it returns is what the caller
            // awaits.
            return onCloseFunction.Invoke();
        }
    }
}
