namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// An update constraint on parts of a JSON topic value, each named by a JSON Pointer
    /// (RFC 6901). All the conditions must hold. Each method returns a new constraint and leaves
    /// this one unchanged.
    /// </summary>
    public interface IPartialJSON : IUpdateConstraint
    {
        /// <summary>
        /// Requires the value at a pointer to be a given value.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="pointer">The JSON Pointer.</param>
        /// <param name="value">The value, compared as its bytes.</param>
        /// <returns>The new constraint.</returns>
        IPartialJSON With<TValue>(string pointer, TValue value);

        /// <summary>
        /// Requires the value at a pointer to compare with a given value by an operator.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="pointer">The JSON Pointer.</param>
        /// <param name="updateConstraintOperator">The operator.</param>
        /// <param name="value">The value.</param>
        /// <returns>The new constraint.</returns>
        IPartialJSON With<TValue>(string pointer, UpdateConstraintOperator updateConstraintOperator, TValue value);

        /// <summary>
        /// Requires that there is no value at a pointer.
        /// </summary>
        /// <param name="pointer">The JSON Pointer.</param>
        /// <returns>The new constraint.</returns>
        IPartialJSON Without(string pointer);
    }
}
