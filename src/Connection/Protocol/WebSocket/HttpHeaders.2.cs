/*
 * Holds an HTTP request or response head as a first line plus case-insensitive name/value pairs.
 * It writes that head to a stream as ISO-8859-1 lines ending in CR LF, followed by a blank line,
 * and parses one from a stream byte by byte. The builder methods return the same instance so calls
 * can be chained, and a later value for the same name replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.Connection.Protocol.WebSocket
{
  internal sealed class HttpHeaders
  {
    private static readonly byte[] NEWLINE_BYTES = { 13, 10 };
    private static readonly Encoding ENCODING = Encoding.GetEncoding("ISO-8859-1");
    private const string NO_HEADER_VALUE_ERROR_MESSAGE = "Invalid Http header: no value for {0}.";
    private const string NO_NEWLINE_ERROR_MESSAGE = "Invalid Http header: '\r' followed by '{0}'.";
    private const string TOO_LONG_ERROR_MESSAGE = "Invalid Http header: longer than 128 KiB.";
    private const int MAX_LENGTH = 128 * 1024;

    private readonly Dictionary<string, string> additionalHeaders;
    /// <summary>
    /// Sets the size of the scratch buffer that WriteToStream allocates. It is the largest maximum
    /// byte count of the first line or any single name or value, because each string is encoded
    /// into the buffer on its own.
    /// </summary>
    private int bufferSize;

    /// <summary>
    /// For a URI with host h, port 8080 and path /p, this gives the line GET /p HTTP/1.1 and the
    /// header Host h:8080.
    /// </summary>
    public static HttpHeaders CreateGetHeader(Uri uri) =>
      new HttpHeaders("GET " + uri.AbsolutePath + " HTTP/1.1")
        .Add("Host", string.Format("{0}:{1}", Uri.EscapeUriString(uri.Host), uri.Port));

    public static HttpHeaders CreateConnectHeader(Uri uri) =>
      new HttpHeaders(string.Format(
        "CONNECT {0}:{1} HTTP/1.1", Uri.EscapeUriString(uri.Host), uri.Port))
          .Add("Host", string.Format("{0}:{1}", Uri.EscapeUriString(uri.Host), uri.Port));

    public string InitialHeader { get; }

    public HttpHeaders(string initialHeader)
    {
      InitialHeader = initialHeader;
      var comparer = StringComparer.OrdinalIgnoreCase;
      additionalHeaders = new Dictionary<string, string>(16, comparer);
      bufferSize = ENCODING.GetMaxByteCount(initialHeader.Length);
    }

    public HttpHeaders Add(string name, string value)
    {
      int nameMaxByteCount = ENCODING.GetMaxByteCount(name.Length);
      int valueMaxByteCount = ENCODING.GetMaxByteCount(value.Length);
      bufferSize = Math.Max(Math.Max(nameMaxByteCount, bufferSize), valueMaxByteCount);
      additionalHeaders[name] = value;
      return this;
    }

    /// <summary>
    /// Values are stored as read, including any space after the colon, so the trim turns ' a' into
    /// 'a'; an unknown name gives null.
    /// </summary>
    public string GetValue(string name) =>
      additionalHeaders.TryGetValue(name, out string value) ? value.Trim() : null;

    public IDictionary<string, string> ToDictionary()
    {
      var comparer = StringComparer.OrdinalIgnoreCase;
      // Returns a copy, so changes made by the caller do not reach these headers.
      return new Dictionary<string, string>(additionalHeaders, comparer);
    }

    public static HttpHeaders FromStream(Stream stream)
    {
      var tokenBytes = new List<byte>(1024);
      // Counts bytes across the whole head rather than per line, because every ReadToken call
      // shares it.
      int length = 0;

      string ReadToken(bool isValue = false)
      {
        while (true)
        {
          // Each byte read here counts (the LF after a CR is read apart), so a block or line
          // without an end stops at 128 KiB.
          if (++length > MAX_LENGTH)
            throw new InvalidDataException(TOO_LONG_ERROR_MESSAGE);
          byte b = stream.ReadExactByte();
          // Only name tokens stop at a colon, so colons inside values and inside the first line,
          // as in host:port, are kept.
          if (!isValue && b == ':')
          {
            string bytes = ENCODING.GetString(tokenBytes.ToArray());
            tokenBytes.Clear();

            return bytes;
          }
          if (b == '\r')
          {
            b = stream.ReadExactByte();
            if (b != '\n')
              throw new InvalidDataException(
                string.Format(CultureInfo.InvariantCulture, NO_NEWLINE_ERROR_MESSAGE, b));
            // An empty line yields null, which ends the header loop below.
            if (tokenBytes.Count <= 0)
              return null;

            string bytes = ENCODING.GetString(tokenBytes.ToArray());
            tokenBytes.Clear();

            return bytes;
          }
          tokenBytes.Add(b);
        }
      }

      var httpHeaders = new HttpHeaders(ReadToken(true));
      for (string name = ReadToken(); name != null; name = ReadToken())
      {
        // A line such as 'Name:' followed directly by CR LF gives a null value and is rejected.
        string value = ReadToken(true);
        if (value == null)
          throw new InvalidDataException(
            string.Format(CultureInfo.InvariantCulture, NO_HEADER_VALUE_ERROR_MESSAGE, name));
        httpHeaders.Add(name, value);
      }
      return httpHeaders;
    }

    public void WriteToStream(Stream stream)
    {
      byte[] buffer = new byte[bufferSize];

      void WriteString(string value)
      {
        int byteCount = ENCODING.GetBytes(value, 0, value.Length, buffer, 0);
        stream.Write(buffer, 0, byteCount);
      }

      WriteString(InitialHeader);
      stream.Write(NEWLINE_BYTES, 0, NEWLINE_BYTES.Length);
      foreach (KeyValuePair<string, string> additionalHeader in additionalHeaders)
      {
        WriteString(additionalHeader.Key);
        // Writes a colon between the name and the value, with no space after it.
        stream.WriteByte(58);
        WriteString(additionalHeader.Value);
        stream.Write(NEWLINE_BYTES, 0, NEWLINE_BYTES.Length);
      }
      // This last CR LF makes the blank line that ends the head.
      stream.Write(NEWLINE_BYTES, 0, NEWLINE_BYTES.Length);
    }

    /// <summary>
    /// Produces the same text that WriteToStream writes, built as a string.
    /// </summary>
    public override string ToString()
    {
      var stringBuilder = new StringBuilder(1024).Append(InitialHeader).Append("\r\n");
      foreach (KeyValuePair<string, string> additionalHeader in additionalHeaders)
        stringBuilder.Append(additionalHeader.Key).Append(':').Append(additionalHeader.Value)
          .Append("\r\n");
      return stringBuilder.Append("\r\n").ToString();
    }
  }
}
