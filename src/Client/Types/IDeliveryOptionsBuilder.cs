namespace EvteNex.ClientInterface.Client.Types
{
    /// <summary>
    /// Builds a delivery context.
    /// </summary>
    public interface IDeliveryOptionsBuilder<out T>
    {
        /// <summary>
        ///     Gets the delivery context.
        /// </summary>
        T Build();
    }
}
