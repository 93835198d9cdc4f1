namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// A binary delta: the difference between two values of a data type, computed on their binary
    /// form.
    /// </summary>
    /// <remarks>
    /// A delta is obtained from the binary delta type of a data type, which also applies it to
    /// the original value and converts it to and from bytes.
    /// </remarks>
    public interface IBinaryDelta
    {
    }
}
