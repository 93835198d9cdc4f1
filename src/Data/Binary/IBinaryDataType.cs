namespace EvteNex.ClientInterface.Data.Binary
{
    /// <summary>
    /// The binary data type.
    /// </summary>
    public interface IBinaryDataType : IDataType<IBinary>
    {
        /// <summary>
        /// Gets the binary delta type of binary values.
        /// </summary>
        IDeltaType<IBinary, IBinaryDelta> BinaryDeltaType { get; }
    }
}
