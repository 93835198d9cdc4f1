using System;
using System.IO;

namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// A data type: converts values to and from their binary form, without the value type.
    /// </summary>
    public interface IDataType
    {
        /// <summary>
        /// Gets the name of the data type.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Writes the binary form of a value to a stream.
        /// </summary>
        /// <param name="value">The value, which must be of the data type's value type.</param>
        /// <param name="outputStream">The stream to write to.</param>
        void WriteValue(object value, Stream outputStream);

        /// <summary>
        /// Reads a value from part of an array.
        /// </summary>
        /// <param name="input">The array.</param>
        /// <param name="offset">The index of the first byte.</param>
        /// <param name="length">The number of bytes.</param>
        /// <returns>The value.</returns>
        object ReadValue(byte[] input, int offset, int length);

        /// <summary>
        /// Reads a value from a whole array.
        /// </summary>
        /// <param name="input">The array.</param>
        /// <returns>The value.</returns>
        object ReadValue(byte[] input);

        /// <summary>
        /// Reads a value from bytes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns>The value.</returns>
        object ReadValue(IBytes bytes);

        /// <summary>
        /// Converts a value to its binary form.
        /// </summary>
        /// <param name="value">The value, which must be of the data type's value type.</param>
        /// <returns>The bytes.</returns>
        IBytes ToBytes(object value);

        /// <summary>
        /// Checks that a value is valid for the data type.
        /// </summary>
        /// <param name="value">The value, which must be of the data type's value type.</param>
        void Validate(object value);

        /// <summary>
        /// Reads part of an array as a value of another type.
        /// </summary>
        /// <param name="resultType">The type to read.</param>
        /// <param name="input">The array.</param>
        /// <param name="offset">The index of the first byte.</param>
        /// <param name="length">The number of bytes.</param>
        /// <returns>The value.</returns>
        object ReadAs(Type resultType, byte[] input, int offset, int length);

        /// <summary>
        /// Reads a whole array as a value of another type.
        /// </summary>
        /// <param name="resultType">The type to read.</param>
        /// <param name="input">The array.</param>
        /// <returns>The value.</returns>
        object ReadAs(Type resultType, byte[] input);

        /// <summary>
        /// Reads bytes as a value of another type.
        /// </summary>
        /// <param name="resultType">The type to read.</param>
        /// <param name="bytes">The bytes.</param>
        /// <returns>The value.</returns>
        object ReadAs(Type resultType, IBytes bytes);

        /// <summary>
        /// Reads part of an array as a value of another type.
        /// </summary>
        /// <typeparam name="TResult">The type to read.</typeparam>
        /// <param name="input">The array.</param>
        /// <param name="offset">The index of the first byte.</param>
        /// <param name="length">The number of bytes.</param>
        /// <returns>The value.</returns>
        TResult ReadAs<TResult>(byte[] input, int offset, int length);

        /// <summary>
        /// Reads a whole array as a value of another type.
        /// </summary>
        /// <typeparam name="TResult">The type to read.</typeparam>
        /// <param name="input">The array.</param>
        /// <returns>The value.</returns>
        TResult ReadAs<TResult>(byte[] input);

        /// <summary>
        /// Reads bytes as a value of another type.
        /// </summary>
        /// <typeparam name="TResult">The type to read.</typeparam>
        /// <param name="bytes">The bytes.</param>
        /// <returns>The value.</returns>
        TResult ReadAs<TResult>(IBytes bytes);

        /// <summary>
        /// Tells whether values of the data type can be read as another type.
        /// </summary>
        /// <param name="resultType">The type to read.</param>
        /// <returns><c>true</c> if the data type can read values as <paramref name="resultType"/>.</returns>
        bool CanReadAs(Type resultType);

        /// <summary>
        /// Tells whether values of the data type can be read as another type.
        /// </summary>
        /// <typeparam name="TResult">The type to read.</typeparam>
        /// <returns><c>true</c> if the data type can read values as <typeparamref name="TResult"/>.</returns>
        bool CanReadAs<TResult>();

        /// <summary>
        /// Gets a delta type by name.
        /// </summary>
        /// <param name="typeName">The name of the delta type.</param>
        /// <returns>The delta type.</returns>
        IDeltaType DeltaType(string typeName);

        /// <summary>
        /// Gets the delta type whose deltas are of a given type.
        /// </summary>
        /// <param name="valueDeltaType">The type of the deltas.</param>
        /// <returns>The delta type.</returns>
        IDeltaType DeltaType(Type valueDeltaType);
    }

    /// <summary>
    /// A data type whose values are of type <typeparamref name="TValue"/>.
    /// </summary>
    /// <typeparam name="TValue">The value type.</typeparam>
    public interface IDataType<TValue> : IDataType
    {
        /// <summary>
        /// Writes the binary form of a value to a stream.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="outputStream">The stream to write to.</param>
        void WriteValue(TValue value, Stream outputStream);

        /// <summary>
        /// Reads a value from part of an array.
        /// </summary>
        /// <param name="input">The array.</param>
        /// <param name="offset">The index of the first byte.</param>
        /// <param name="length">The number of bytes.</param>
        /// <returns>The value.</returns>
        new TValue ReadValue(byte[] input, int offset, int length);

        /// <summary>
        /// Reads a value from a whole array.
        /// </summary>
        /// <param name="input">The array.</param>
        /// <returns>The value.</returns>
        new TValue ReadValue(byte[] input);

        /// <summary>
        /// Reads a value from bytes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns>The value.</returns>
        new TValue ReadValue(IBytes bytes);

        /// <summary>
        /// Converts a value to its binary form.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The bytes.</returns>
        IBytes ToBytes(TValue value);

        /// <summary>
        /// Checks that a value is valid for the data type.
        /// </summary>
        /// <param name="value">The value.</param>
        void Validate(TValue value);

        /// <summary>
        /// Gets the delta type whose deltas are of type <typeparamref name="TDelta"/>.
        /// </summary>
        /// <typeparam name="TDelta">The type of the deltas.</typeparam>
        /// <returns>The delta type.</returns>
        IDeltaType<TValue, TDelta> DeltaType<TDelta>();
    }
}
