namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    /// Simple data object with the properties associated with the details of a reconnection request.
    /// </summary>
    internal readonly ref struct ReconnectionRequest
    {
        public SessionToken SessionToken { get; }
        public int AvailableClientSequence { get; }
        public int LastServerSequence { get; }
        
        public ReconnectionRequest(SessionToken sessionToken, int availableClientSequence, int lastServerSequence)
        {
            // The token and sequence numbers are stored as given, with no checks.
            this.SessionToken = sessionToken;
            this.AvailableClientSequence = availableClientSequence;
            this.LastServerSequence = lastServerSequence;
        }
    }
}
