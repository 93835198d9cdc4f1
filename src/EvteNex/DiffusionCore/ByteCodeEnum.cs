namespace EvteNex.DiffusionCore
{
    /// <summary>
    /// A <see cref="CodeEnum{T, TCode}"/> whose values are identified by a single byte.
    /// </summary>
    /// <typeparam name="T">The subclass.</typeparam>
    public abstract class ByteCodeEnum<T> : CodeEnum<T, byte>
        where T : ByteCodeEnum<T>
    {
    }
}
