/*
 * Reads values of type T from a ByteBuffer and writes them back. Deserialisers report their
 * outcome as an IDeserialised<T> that pairs a value with a DeserialisationResult, so running out
 * of bytes comes back as INSUFFICIENT_DATA rather than as an exception. Serialisers report a
 * buffer overflow by returning false. The composite deserialiser tries several deserialisers from
 * the same start position and rewinds after each one that does not recognise the input.
 */
using System;
using System.Linq;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Exceptions;

namespace EvteNex.DiffusionCore.Connection.Common.IO.Serialisation
{
    internal abstract class AbstractByteBufferDeserialiser<T> : IByteBufferDeserialiser<T>
    {
        /// <summary>
        /// Non-success results carry no value, so each call reuses one immutable instance per
        /// result kind instead of allocating a new one.
        /// </summary>
        readonly Deserialised<T> discarded = new Deserialised<T>(default(T), DeserialisationResult.DISCARDED);
        readonly Deserialised<T> insufficientData = new Deserialised<T>(default(T), DeserialisationResult.INSUFFICIENT_DATA);
        readonly Deserialised<T> unrecognised = new Deserialised<T>(default(T), DeserialisationResult.UNRECOGNISED);

        protected virtual IDeserialised<T> DoRead(ByteBuffer source)
        {
            return null;
        }

        protected IDeserialised<T> Success(T value)
        {
            return new Deserialised<T>(value, DeserialisationResult.SUCCESS);
        }

        protected IDeserialised<T> Discarded()
        {
            return discarded;
        }

        protected IDeserialised<T> InsufficientData()
        {
            return insufficientData;
        }

        protected IDeserialised<T> Unrecognised()
        {
            return unrecognised;
        }

        /// <summary>
        /// A subclass signals a short buffer simply by letting the buffer throw
        /// BufferUnderflowException, which is turned into the shared INSUFFICIENT_DATA result.
        /// </summary>
        public IDeserialised<T> Read(ByteBuffer source)
        {
            try
            {
                return DoRead(source);
            }
            catch (BufferUnderflowException)
            {
                return insufficientData;
            }
        }
    }

    internal abstract class AbstractByteBufferSerialiser<T> : IByteBufferSerialiser<T>
    {
        protected abstract void DoWrite(ByteBuffer destination, T value);

        /// <summary>
        /// The position is saved first so that a write that overflows partway can be rewound; the
        /// caller then gets false with the position as it was before the call.
        /// </summary>
        public bool Write(ByteBuffer destination, T value)
        {
            int savedPosition = destination.Position;
            try
            {
                DoWrite(destination, value);
                return true;
            }
            catch (BufferOverflowException)
            {
                destination.Position = savedPosition;
                return false;
            }
        }
    }

    internal class CompositeByteBufferDeserialiser<T> : IByteBufferDeserialiser<T>
    {
        readonly IByteBufferDeserialiser<T>[] theDelegates;
        readonly Deserialised<T> unrecognised = new Deserialised<T>(default(T), DeserialisationResult.UNRECOGNISED);

        CompositeByteBufferDeserialiser(IByteBufferDeserialiser<T>[] delegates)
        {
            theDelegates = delegates;
        }

        /// <summary>
        /// T0 is independent of the class's own T, and the params array is stored as given, without
        /// copying.
        /// </summary>
        public static IByteBufferDeserialiser<T0> Of<T0>(params IByteBufferDeserialiser<T0>[] delegates)
        {
            return new CompositeByteBufferDeserialiser<T0>(delegates);
        }

        /// <summary>
        /// Delegates are tried in array order, and the first result other than UNRECOGNISED is
        /// returned, including INSUFFICIENT_DATA or DISCARDED. Select is lazy, so each delegate
        /// reads only after the previous one was rejected and the position was rewound. An empty
        /// array yields UNRECOGNISED.
        /// </summary>
        public IDeserialised<T> Read(ByteBuffer source)
        {
            int previousPosition = source.Position;
            foreach (IDeserialised<T> deserialised in theDelegates.Select(deserialiser => deserialiser.Read(source)))
            {
                if (deserialised.Result != DeserialisationResult.UNRECOGNISED)
                {
                    return deserialised;
                }

                source.Position = previousPosition;
            }

            return unrecognised;
        }
    }

    internal class DeserialisationException : DiffusionAPIException
    {
        public DeserialisationException(String message) : base(message)
        {
        }

        public DeserialisationException(String message, Exception ex) : base(message, ex)
        {
        }
    }

    internal class Deserialised<T> : IDeserialised<T>
    {
        readonly T theValue;
        readonly DeserialisationResult theType;

        public Deserialised(T value, DeserialisationResult type)
        {
            theValue = value;
            theType = type;
        }

        public DeserialisationResult Result => this.theType;

        /// <summary>
        /// Guards against using the default(T) placeholder that non-success results hold; the
        /// exception message is the result's name, such as INSUFFICIENT_DATA.
        /// </summary>
        public T Value
        {
            get
            {
                if (this.theType != DeserialisationResult.SUCCESS)
                {
                    throw new DeserialisationException(this.theType.ToString());
                }

                return this.theValue;
            }
        }
    }

    internal class InsufficientBytesException : DeserialisationException
    {
        public InsufficientBytesException(string message) : base(message)
        {
        }

        public InsufficientBytesException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
