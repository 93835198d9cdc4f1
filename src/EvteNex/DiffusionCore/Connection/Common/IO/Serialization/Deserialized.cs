/*
 * Immutable pair of a value and a DeserializationResult. Result can always be read, but Value
 * throws DeserializationException, carrying the result's text, unless the result is SUCCESS.
 */
using EvteNex.ClientInterface;

namespace EvteNex.DiffusionCore.Connection.Common.IO.Serialization
{
    internal class Deserialized<T> :
        IDeserialized<T>
    {
        private readonly T theValue;
        private readonly DeserializationResult theType;

        public Deserialized(T value, DeserializationResult type)
        {
            theValue = value;
            theType = type;
        }

        public DeserializationResult Result
        {
            get { return theType; }
        }

        public T Value
        {
            get
            {
                if (theType != DeserializationResult.SUCCESS)
                {
                    throw new DeserializationException(theType.ToString());
                }

                return theValue;
            }
        }
    }
}
