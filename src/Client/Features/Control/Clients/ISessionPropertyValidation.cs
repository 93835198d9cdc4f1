namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// The validation applied to a session property that clients propose and the system
    /// authentication store trusts: either a regular expression the value must match
    /// (<see cref="IMatchesSessionPropertyValidation"/>) or a set of allowed values
    /// (<see cref="IValuesSessionPropertyValidation"/>).
    /// </summary>
    public interface ISessionPropertyValidation
    {
    }
}
