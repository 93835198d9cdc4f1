namespace EvteNex.ClientInterface.Client.Callbacks {

    /// <summary>
    /// A callback that receives a series of events and is told when the series ends.
    /// </summary>
    /// <seealso cref="DefaultStream"/>
    public interface IStream : ICallback {

        /// <summary>
        /// Called when the stream is closed, as a result of either normal operation or failure.
        /// No further events are delivered to the stream.
        /// </summary>
        void OnClose();
    }
}
