namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// The identifier of a session, unique across the servers of a cluster.
    /// </summary>
    /// <remarks>
    /// Obtain an identifier from <see cref="ISession.SessionId"/>, or from its string form through
    /// <see cref="Factories.Diffusion.SessionIdFromString(string)"/>. Two identifiers are equal
    /// when they name the same session; <see cref="object.ToString"/> gives the string form that
    /// <see cref="Factories.Diffusion.SessionIdFromString(string)"/> reads back.
    /// </remarks>
    public interface ISessionId
    {
    }
}
