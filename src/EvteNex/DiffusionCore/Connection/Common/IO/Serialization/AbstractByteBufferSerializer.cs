/*
 * Base for serializers that write a T into a ByteBuffer, where Write reports whether the value fit
 * instead of throwing.
 */
#region

using EvteNex.DiffusionCore.Buffering;

#endregion

namespace EvteNex.DiffusionCore.Connection.Common.IO.Serialization
{
    internal abstract class AbstractByteBufferSerializer<T> :
        IByteBufferSerializer<T>
    {
        protected abstract void DoWrite(ByteBuffer destination, T value);

        public bool Write(ByteBuffer destination, T value)
        {
            var position = destination.Position;

            try
            {
                DoWrite(destination, value);

                return true;
            }
            catch (BufferOverflowException)
            {
                // On overflow the position goes back to where this write began, so no partly
                // written value sits before the position and the caller can retry after making
                // room.
                destination.Position = position;

                return false;
            }
        }
    }
}
