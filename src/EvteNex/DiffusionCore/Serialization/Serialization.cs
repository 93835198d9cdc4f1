/*
 * Two forms of an optional value for serialization: SerializationOptionNone holds nothing and
 * SerializationOptionSome holds one value. Each Accept hands control to the visitor's None or Some
 * method, so callers branch by double dispatch instead of type checks.
 */
using System.Collections;
using System.Collections.Generic;
using NLog;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Utilities;

namespace EvteNex.DiffusionCore.Serialization
{
    internal class SerializationOptionNone<T> :
        ISerializationOption<T>
    {
        /// <summary>
        /// Both Accept overloads behave the same, and only the visitor interface differs.
        /// </summary>
        public void Accept(ISerializationOptionVisitor<T> visitor)
        {
            visitor.None();
        }

        public void Accept(ISerializationOptionIoVisitor<T> visitor)
        {
            visitor.None();
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }

    internal class SerializationOptionSome<T> :
        ISerializationOption<T>
    {
        private readonly T theValue;

        public SerializationOptionSome(T value)
        {
            theValue = value;
        }

        public void Accept(ISerializationOptionVisitor<T> visitor)
        {
            visitor.Some(theValue);
        }

        public void Accept(ISerializationOptionIoVisitor<T> visitor)
        {
            visitor.Some(theValue);
        }

        public override int GetHashCode()
        {
            // A collection hashes by its elements in order, as Equals compares it.
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH, theValue);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            var that = obj as SerializationOptionSome<T>;

            if (that != null)
            {
                // When the held value is a collection, the two are compared element by element
                // with SequenceEquals rather than with the collection's own Equals.
                var thisIsEnumerable = theValue as IEnumerable;

                if (thisIsEnumerable != null)
                {
                    var thatIsEnumerable = that.theValue as IEnumerable;

                    return thisIsEnumerable.SequenceEquals(thatIsEnumerable);
                }

                return theValue.Equals(that.theValue);
            }

            // Any other object, including a SerializationOptionNone or null, is unequal.
            return false;
        }

        public override string ToString()
        {
            // GetType().Name of a generic type carries the arity suffix, so a Some holding 5
            // prints as "SerializationOptionSome`1 [5]".
            return string.Format("{0} [{1}]", GetType().Name, theValue);
        }
    }
}
