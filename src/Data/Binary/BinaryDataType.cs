using EvteNex.ClientInterface.Data.Diff;

namespace EvteNex.ClientInterface.Data.Binary
{
    /// <summary>
    /// Implements the <see cref="IDataType{T}"/> for binary/octet stream data (represented using an instance of <see cref="IBinary"/>.
    /// </summary>
    /// <see cref="IBinary"/>
    internal sealed class BinaryDataType :
        DataType<IBinary, Binary>,
        IBinaryDataType
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BinaryDataType()
            : base(
                  "binary",
                  x => x as Binary,
                  x => x,
                  (a, o, l) => new Binary(a, o, l),
                  Binary.BinaryDeltaType,
                  null
                  )
        {
        }

        /// <inheritdoc />
        public override void Validate(IBinary value) { }

        /// <inheritdoc />
        IDeltaType<IBinary, IBinaryDelta> IBinaryDataType.BinaryDeltaType
        {
            get { return BinaryDeltaType; }
        }
    }
}
