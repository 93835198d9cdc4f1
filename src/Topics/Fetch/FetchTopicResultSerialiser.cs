/*
 * Reads and writes one fetched topic result on a stream in a fixed field order: the path string,
 * the type byte, a presence flag with length-prefixed value bytes, the properties index, then a
 * size-type byte followed by the fields that type carries. Write and ReadUnchecked must keep that
 * order in step, because nothing in the stream marks where a field starts.
 */
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System.IO;
using static EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec;

namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// This class serialises and deserialises <see cref="FetchTopicResult"/>.
  /// </summary>
  internal sealed class FetchTopicResultSerialiser
      : AbstractSerializer<FetchTopicResult>
  {
    public override void Write(Stream output, FetchTopicResult result)
    {
      WriteString(output, result.Path);

      WriteByte(output, (byte)result.Type);

      // A null value is written as a single 0 flag byte; otherwise a 1 flag, the Int32 length and
      // the bytes from the value's buffer window (Offset, Length) follow.
      var value = result.Value;
      if (value == null)
      {
        WriteByte(output, 0);
      }
      else
      {
        WriteByte(output, 1);
        WriteInt32(output, value.Length);
        output.Write(value.Buffer, value.Offset, value.Length);
      }

      WriteInt32(output, result.PropertiesIndex);

      IFetchTopicSizeInfo topicSizeInfo = result.SizeInfo;
      SizeType sizeInfoType = topicSizeInfo.InfoType;
      // The size-type byte alone decides how many bytes follow: four for simple, sixteen (two
      // Int32s and one Int64) for time series, and none for any other type.
      WriteByte(output, (byte)sizeInfoType);
      if (sizeInfoType == SizeType.SIMPLE_SIZE_INFO)
      {
        WriteInt32(output, topicSizeInfo.ValueSize);
      }
      else if (sizeInfoType == SizeType.TIME_SERIES_SIZE_INFO)
      {
        WriteInt32(output, topicSizeInfo.ValueSize);
        WriteInt32(output, topicSizeInfo.ValueCount);
        WriteInt64(output, topicSizeInfo.ValueTotalSize);
      }
    }

    protected override FetchTopicResult ReadUnchecked(Stream input)
    {
      string path = ReadPath(input);
      TopicType type = ReadType(input);
      IInternalBytes value = ReadValue(input);
      int propertiesIndex = ReadPropertiesIndex(input);
      IFetchTopicSizeInfo topicSizeInfo = ReadSizeInfo(input);
      
      return new FetchTopicResult(
          path, type, value, propertiesIndex, topicSizeInfo);
    }

    private string ReadPath(Stream input)
    {
      return ReadString(input);
    }

    private TopicType ReadType(Stream input)
    {
      return (TopicType)ReadByte(input);
    }

    private IInternalBytes ReadValue(Stream input)
    {
      IInternalBytes value;
      byte hasValue = ReadByte(input);
      if (hasValue == 0)
      {
        value = null;
      }
      else
      {
        // A negative length is rejected before anything is allocated, and on a seekable stream so
        // is a length larger than what remains: length 100 at position 40 of a 120-byte stream
        // leaves 80 bytes, so EndOfStreamException is thrown.
        var valueLength = ReadInt32(input);
        if (valueLength < 0)
        {
          throw new InvalidDataException(
              "Invalid topic value length: " + valueLength);
        }
        if (input.CanSeek && valueLength > input.Length - input.Position)
        {
          throw new EndOfStreamException();
        }
        var valueBuf = new byte[valueLength];
        ReadFully(input, valueBuf);
        value = new Bytes(valueBuf, 0, valueBuf.Length);
      }
      return value;
    }

    /// <summary>
    /// Loops because Stream.Read may return fewer bytes than asked for; a read of zero means the
    /// stream ended before the buffer was filled.
    /// </summary>
    private static void ReadFully(Stream input, byte[] buffer)
    {
      var offset = 0;
      while (offset < buffer.Length)
      {
        var read = input.Read(buffer, offset, buffer.Length - offset);
        if (read <= 0)
        {
          throw new EndOfStreamException();
        }
        offset += read;
      }
    }

    private int ReadPropertiesIndex(Stream input)
    {
      return ReadInt32(input);
    }

    private IFetchTopicSizeInfo ReadSizeInfo(Stream input)
    {
      IFetchTopicSizeInfo topicSizeInfo;
      // Any type byte other than simple or time series, including an unknown one, yields
      // NoTopicSizeInfo and consumes no further bytes.
      SizeType infoType = (SizeType)ReadByte(input);
      if (infoType == SizeType.SIMPLE_SIZE_INFO)
      {
        topicSizeInfo = new SimpleTopicSizeInfo(
            size: ReadInt32(input));
      }
      else if (infoType == SizeType.TIME_SERIES_SIZE_INFO)
      {
        topicSizeInfo = new TimeSeriesSizeInfo(
            valueSize: ReadInt32(input),
            valueCount: ReadInt32(input),
            valueTotalSize: ReadInt64(input));
      }
      else
      {
        topicSizeInfo = new NoTopicSizeInfo();
      }
      return topicSizeInfo;
    }
  }
}
