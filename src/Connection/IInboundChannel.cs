using System;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    /// Reads the messages arriving on a connection until disposed.
    /// </summary>
    internal interface IInboundChannel : IDisposable
    {
    }
}
