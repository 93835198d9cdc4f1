namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// Generic interface for remote server builders.
    /// </summary>
    /// <typeparam name="T">the builder type.</typeparam>
    public interface IRemoteServerBuilder<out T>
    {
        /// <summary>
        /// This method resets this builder to its default state.
        /// </summary>
        /// <returns>the builder</returns>
        T Reset();
    }
}
