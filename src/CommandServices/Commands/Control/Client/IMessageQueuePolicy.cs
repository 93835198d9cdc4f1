namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    ///     The policy of a message queue.
    /// </summary>
    public interface IMessageQueuePolicy
    {
        /// <summary>
        ///     Gets whether the queue is conflated.
        /// </summary>
        bool IsConflated { get; }
    }
}
