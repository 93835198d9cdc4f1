using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using EvteNex.DiffusionCore.Connection.Connectors.ExternalClient;

using static EvteNex.ClientInterface.Extensions.StreamExtensions;

namespace EvteNex.ClientInterface.Connection.Protocol.WebSocket
{
    /// <summary>
    /// Represents a set of Http headers.
    /// </summary>
    internal sealed class HttpHeaders
    {
        /// <summary>
        /// Error message for a header line not containing a colon.
        /// </summary>
        private const string NO_COLON_ERROR_MESSAGE = "Invalid Http header: a header line has no ':'.";
        /// <summary>
        /// Error message for a carriage return not followed by a newline.
        /// </summary>
        private const string NO_NEWLINE_ERROR_MESSAGE = "Invalid Http header: '\r' followed by '{0}'.";
        /// <summary>
        /// Error message when first line of the headers isn't a status line.
        /// </summary>
        private const string NO_STATUS_LINE_ERROR_MESSAGE = "Invalid Http header: no status line.";
        /// <summary>
        /// Error message when the total set of headers is too large.
        /// </summary>
        private const string TOO_LONG_ERROR_MESSAGE = "Invalid Http header: longer than 128 KiB.";
        /// <summary>
        /// Error message when a single header line is too large.
        /// </summary>
        private const string LINE_TOO_LONG_ERROR_MESSAGE = "Invalid Http header: a line is longer than 16 KiB.";

        /// <summary>
        /// Newline bytes to send to write 'crlf'.
        /// </summary>
        private static readonly byte[] NEWLINE_BYTES = { HttpConstants.CR, HttpConstants.LF };

        /// <summary>
        /// Maximum header set length.
        /// </summary>
        private const int MAX_LENGTH = 128 * 1024;
        /// <summary>
        /// Maximum size of a single header line.
        /// </summary>
        private const int MAX_LINE_LENGTH = 16 * 1024;

        /// <summary>
        /// The encoding used to talk to the server.
        /// </summary>
        private static readonly Encoding ENCODING = Encoding.GetEncoding("ISO-8859-1");

        /// <summary>
        /// The characters removed from the side of the header value.
        /// </summary>
        private static readonly char[] TRIMMED = Enumerable.Range(0, 33).Select(c => (char)c).ToArray();

        /// <summary>
        /// The dictionary of additional Http headers.
        /// </summary>
        private readonly Dictionary<string, string> additionalHeaders;

        /// <summary>
        /// The first value encountered for a given header.
        /// </summary>
        private readonly Dictionary<string, string> firstValues;

        /// <summary>
        /// The buffer size used for sending.
        /// </summary>
        private int bufferSize;

        /// <summary>
        /// Creates a GET Http header from a requested URI.
        /// </summary>
        /// <param name="uri">The URI to build a header from.</param>
        /// <returns>The new GET header.</returns>
        public static HttpHeaders CreateGetHeader(Uri uri)
        {
            // The Host value always includes the port, even when the URI relied on the scheme's
            // default.
            return new HttpHeaders($"GET {uri.PathAndQuery} HTTP/1.1")
                    .Add("Host", $"{Uri.EscapeUriString(uri.Host)}:{uri.Port}");
        }

        /// <summary>
        /// Creates a CONNECT Http header from a requested URI.
        /// </summary>
        /// <param name="uri">The URI to build a header from.</param>
        /// <returns>The new CONNECT header.</returns>
        public static HttpHeaders CreateConnectHeader(Uri uri)
        {
            // CONNECT names host:port as its target, the form a proxy expects for a tunnel.
            return new HttpHeaders($"CONNECT {Uri.EscapeUriString(uri.Host)}:{uri.Port} HTTP/1.1")
                    .Add("Host", $"{Uri.EscapeUriString(uri.Host)}:{uri.Port}");
        }

        /// <summary>
        /// Constructs an HTTP header from a stream.
        /// </summary>
        /// <param name="stream">The stream to use to read HTTP headers.</param>
        /// <returns>The parsed header.</returns>
        public static HttpHeaders FromStream(Stream stream)
        {
            // length counts every byte of the whole header block, while lineLength counts only
            // those of the current line.
            int length = 0;
            int lineLength = 0;
            var bytes = new List<byte>(1024);

            // With isValue false this reads a name up to the first ':'. With isValue true it reads
            // to the end of the line. An empty line returns null.
            string readHeader(bool isValue = false)
            {
                while (true)
                {
                    byte b = read();
                    // Neither the '\r' nor the '\n' after it is counted, so a line may hold 16384
                    // other bytes and the 16385th throws.
                    if (b != HttpConstants.CR)
                    {
                        // Every byte other than '\r' counts towards the line length.
                        if (++lineLength > MAX_LINE_LENGTH)
                        {
                            throw new InvalidDataException(LINE_TOO_LONG_ERROR_MESSAGE);
                        }
                    }

                    // Only the first colon splits, because the value is then read with isValue
                    // true. "Host: h:80" gives the name "Host" and the value " h:80".
                    if (!isValue && b == 0x3a)
                    {
                        // A colon was seen. We reset the non-trimmed output
                        // buffer and return the name out.
                        var result = ENCODING.GetString(bytes.ToArray());
                        bytes.Clear();
                        return result;
                    }

                    if (b == HttpConstants.CR)
                    {
                        // The \n is skipped and we reset the linelength.
                        b = read();

                        // A '\r' must be followed by '\n'. A lone '\n' is not a line end and is
                        // kept as text.
                        if (b != HttpConstants.LF)
                        {
                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, NO_NEWLINE_ERROR_MESSAGE, b));
                        }

                        lineLength = 0;

                        // The line wasn't empty, meaning this is a header still.
                        if (bytes.Count > 0)
                        {
                            if (!isValue)
                            {
                                throw new InvalidDataException(NO_COLON_ERROR_MESSAGE);
                            }

                            var result = ENCODING.GetString(bytes.ToArray());
                            bytes.Clear();
                            return result;
                        }

                        // An empty line ends the block when a name is read and is an error for the
                        // status line. For a value it becomes an empty string.
                        return null;
                    }

                    bytes.Add(b);
                }
            };

            byte read()
            {
                // Counted before reading, so the whole block, CR LF pairs included, may be at most
                // 131072 bytes.
                if (++length > MAX_LENGTH)
                {
                    throw new InvalidDataException(TOO_LONG_ERROR_MESSAGE);
                }

                return stream.ReadExactByte();
            };

            // Read as a value so that colons in the status line do not split it.
            var httpHeaders = new HttpHeaders(readHeader(true) ?? throw new InvalidDataException(NO_STATUS_LINE_ERROR_MESSAGE));

            while (true)
            {
                var name = readHeader();
                if (name == null)
                {
                    break;
                }

                var value = readHeader(true) ?? string.Empty;

                // firstValues keeps the first of repeated headers while Add keeps the last. So
                // GetValue returns the first, and ToDictionary and WriteToStream use the last.
                if (!httpHeaders.firstValues.ContainsKey(name))
                {
                    httpHeaders.firstValues[name] = value;
                }

                httpHeaders.Add(name, value);
            }

            return httpHeaders;
        }

        /// <summary>
        /// Gets the initial header value.
        /// </summary>
        public string InitialHeader { get; }

        /// <summary>
        /// Constructs a new instance of headers.
        /// </summary>
        /// <param name="initialHeader">The required initial header value.</param>
        public HttpHeaders(string initialHeader)
        {
            InitialHeader = initialHeader;

            // Header names compare case-insensitively, as HTTP requires.
            var comparer = StringComparer.OrdinalIgnoreCase;
            additionalHeaders = new Dictionary<string, string>(16, comparer);
            firstValues = new Dictionary<string, string>(16, comparer);

            // bufferSize tracks the largest single string to write, because WriteToStream encodes
            // one string at a time into one shared buffer.
            bufferSize = ENCODING.GetMaxByteCount(initialHeader.Length);
        }

        /// <summary>
        /// Adds a new header to the set.
        /// </summary>
        /// <param name="name">The header name.</param>
        /// <param name="value">The header value.</param>
        /// <returns>The same header instance.</returns>
        public HttpHeaders Add(string name, string value)
        {
            var nameBytes = ENCODING.GetMaxByteCount(name.Length);
            var valueBytes = ENCODING.GetMaxByteCount(value.Length);

            // The size only grows, so replacing a header with a shorter value keeps the larger
            // buffer.
            bufferSize = Math.Max(Math.Max(nameBytes, bufferSize), valueBytes);
            additionalHeaders[name] = value;
            return this;
        }

        /// <summary>
        /// Gets a header value from the set.
        /// </summary>
        /// <param name="name">The header to look for.</param>
        /// <returns>The associated value.</returns>
        public string GetValue(string name)
        {
            // A parsed header's first value wins over any later Add of the same name.
            if (!firstValues.TryGetValue(name, out var value) &&
                !additionalHeaders.TryGetValue(name, out value))
            {
                return null;
            }

            // Trims characters 0 to 32, which include space and tab, from both ends. For example,
            // " h:80" becomes "h:80".
            return value.Trim(TRIMMED);
        }

        /// <summary>
        /// Converts the headers to a case insensitive dictionary.
        /// </summary>
        /// <returns>A case insensitive dictionary.</returns>
        public IDictionary<string, string> ToDictionary()
        {
            var comparer = StringComparer.OrdinalIgnoreCase;
            // A copy, so callers cannot change this set. It holds the last values and not the
            // initial line.
            return new Dictionary<string, string>(additionalHeaders, comparer);
        }

        /// <summary>
        /// Writes the Http headers to a stream.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        public void WriteToStream(Stream stream)
        {
            var buffer = new byte[bufferSize];
            void WriteString(string value)
            {
                int count = ENCODING.GetBytes(value, 0, value.Length, buffer, 0);
                stream.Write(buffer, 0, count);
            };

            WriteString(InitialHeader);
            stream.Write(NEWLINE_BYTES, 0, NEWLINE_BYTES.Length);

            foreach (var header in additionalHeaders)
            {
                WriteString(header.Key);
                // Written as name, ':' and value, with no space after the colon.
                stream.WriteByte(0x3a);
                WriteString(header.Value);
                stream.Write(NEWLINE_BYTES, 0, NEWLINE_BYTES.Length);
            }

            // Write connection terminator between the header and the message.
            stream.Write(NEWLINE_BYTES, 0, NEWLINE_BYTES.Length);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            var builder = new StringBuilder(1024)
                .Append(InitialHeader)
                .Append("\r\n");

            foreach (var header in additionalHeaders)
            {
                builder
                    .Append(header.Key)
                    .Append(':')
                    .Append(header.Value)
                    .Append("\r\n");
            }

            return builder
                .Append("\r\n")
                .ToString();
        }
    }
}
