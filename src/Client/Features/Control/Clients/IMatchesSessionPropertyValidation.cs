namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// Specifies that a proposed session property value can be matched to a regular
    /// expression in order for it to be a valid value for a property.
    /// <para>
    /// This interface extends <seealso cref="ISessionPropertyValidation"/>.
    /// </para>
    /// </summary>
    public interface IMatchesSessionPropertyValidation : ISessionPropertyValidation
    {
        /// <summary>
        /// Gets the regular expression to match.
        /// </summary>
        /// <returns>the regular expression to match.</returns>
        string Regex { get; }
    }
}
