/*
 * Event arguments carrying one response value of type T, set once at construction.
 */
using System;

namespace EvteNex.ClientInterface.V4StackClient.CommandClientV4
{
    class V4TopicMessageReceivedEventArgs<T> : EventArgs
    {
        public T Response  { get; private set; }

        public V4TopicMessageReceivedEventArgs(T response)
        {
            Response  = response;
        }
    }
}
