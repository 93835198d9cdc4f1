/*
 * Minimal data type for raw IBytes that passes bytes through unchanged: it can wrap a whole byte
 * array, return an IBytes as is, or cast an object to IBytes. Every other member, including
 * conversions, delta types, validation and writing, throws NotSupportedException, so it fits only
 * paths that need bytes handled as they are.
 */
using EvteNex.ClientInterface.Data;
using System;
using System.IO;

namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// This data type represents <see cref="IBytes"/>.
  /// </summary>
  internal sealed class IBytesDataType : IDataType<IBytes>
  {
    /// <summary>
    /// The <see cref="IBytesDataType"/> instance.
    /// </summary>
    public static readonly IBytesDataType Instance = new IBytesDataType();

    public string TypeName => null;

    public bool CanReadAs<TResult>()
    {
      throw new NotSupportedException();
    }

    public bool CanReadAs(Type resultType)
    {
      throw new NotSupportedException();
    }

    public IDeltaType<IBytes, TDelta> DeltaType<TDelta>()
    {
      throw new NotSupportedException();
    }

    public IDeltaType DeltaType(string typeName)
    {
      throw new NotSupportedException();
    }

    public IDeltaType DeltaType(Type valueDeltaType)
    {
      throw new NotSupportedException();
    }

    public TResult ReadAs<TResult>(byte[] input, int offset, int length)
    {
      throw new NotSupportedException();
    }

    public TResult ReadAs<TResult>(byte[] input)
    {
      throw new NotSupportedException();
    }

    public TResult ReadAs<TResult>(IBytes bytes)
    {
      throw new NotSupportedException();
    }

    public object ReadAs(Type resultType, byte[] input, int offset, int length)
    {
      throw new NotSupportedException();
    }

    public object ReadAs(Type resultType, byte[] input)
    {
      throw new NotSupportedException();
    }

    public object ReadAs(Type resultType, IBytes bytes)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// The offset and length form is refused; only the whole-array form below is supported.
    /// </summary>
    public IBytes ReadValue(byte[] input, int offset, int length)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Covers the whole array from offset 0; a null array fails on input.Length before Bytes is
    /// built.
    /// </summary>
    public IBytes ReadValue(byte[] input)
    {
      return new Bytes(input, 0, input.Length);
    }

    public IBytes ReadValue(IBytes bytes)
    {
      return bytes;
    }

    public IBytes ToBytes(IBytes value)
    {
      return value;
    }

    public IBytes ToBytes(object value)
    {
      // A plain cast: a non-IBytes object throws InvalidCastException, and null passes through as
      // null.
      return (IBytes)value;
    }

    public void Validate(IBytes value)
    {
      throw new NotSupportedException();
    }

    public void Validate(object value)
    {
      throw new NotSupportedException();
    }

    public void WriteValue(IBytes value, Stream outputStream)
    {
      throw new NotSupportedException();
    }

    public void WriteValue(object value, Stream outputStream)
    {
      throw new NotSupportedException();
    }


    /// <summary>
    /// Calls through the non-generic IDataType interface throw, even for a whole byte array that
    /// the typed ReadValue(byte[]) accepts.
    /// </summary>
    object IDataType.ReadValue(byte[] input, int offset, int length)
    {
      throw new NotSupportedException();
    }

    object IDataType.ReadValue(byte[] input)
    {
      throw new NotSupportedException();
    }

    object IDataType.ReadValue(IBytes bytes)
    {
      throw new NotSupportedException();
    }
  }
}
