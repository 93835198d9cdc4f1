/*
 * Parses an HTTP header block that ends in an empty CRLF line from a ByteBuffer. It keeps the
 * block as an ASCII string and records where each line begins, so the status line and header
 * values can be cut out by offset. ParseBuffer returns a parsed instance, throws
 * HttpParseException on malformed input, or returns null after consuming the buffer when the blank
 * line has not arrived yet.
 */
using System;
using System.Text;
using EvteNex.ClientInterface;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.DiffusionCore.Connection.Connectors.ExternalClient
{
    internal sealed class HttpHeaders
    {
        private static readonly int MAX_HEADER_LINE_LENGTH = 4096;
        private static readonly char CR = '\r';
        private static readonly char LF = '\n';

        private readonly Int32[] starts;
        private readonly string data;

        /// <summary>
        /// Each CR records the index two past it, which is the start of the next line. For
        /// "HTTP/1.1 101\r\nA: b\r\n\r\n" the CRs sit at 12, 18 and 20, giving starts of 14, 20 and
        /// 22. lineCount must equal the number of CRs, which ParseBuffer passes as header lines
        /// plus the blank one.
        /// </summary>
        private HttpHeaders(string data, int lineCount)
        {
            this.data = data;
            Int32[] starts = new Int32[lineCount];
            int j = 0;
            for (int idx = 0; idx < data.Length; idx++)
            {
                char c = data[idx];
                if (c == CR)
                {
                    starts[j] = idx + 2;
                    j++;
                }
            }
            this.starts = starts;
        }

        public static HttpHeaders ParseBuffer(ByteBuffer buffer)
        {
            int lineCount = 0;
            int currentLineStart = 0;
            // Reading only while two bytes remain means a CR is always followed by a readable byte
            // for the LF check.
            while (buffer.Remaining >= 2)
            {
                char c = (char)(buffer.Get());
                if (c == CR)
                {
                    if (buffer.Get() != LF)
                    {
                        throw new HttpParseException("CR without LF." + lineCount);
                    }
                    int nextLineStart = buffer.Position;
                    // A line end straight after the previous one marks the blank line that closes
                    // the headers. If lineCount is still 0 at that point, there was no status
                    // line.
                    if (nextLineStart == (currentLineStart + 2))
                    {
                        if (lineCount == 0)
                        {
                            throw new HttpParseException("No HTTP status line: " + lineCount);
                        }
                        int length = nextLineStart;
                        byte[] message = new byte[length];
                        // The block is read again from the start after Rewind, taking as many
                        // bytes as the position had reached, so the blank line's CRLF is included.
                        buffer.Rewind();
                        buffer.Get(message, 0, message.Length);
                        return new HttpHeaders(Encoding.ASCII.GetString(message), lineCount + 1);
                    }
                    else
                    {
                        currentLineStart = nextLineStart;
                        lineCount++;
                    }
                }
                else
                {
                    // Length is checked on each non-CR byte, so a line over 4096 bytes is rejected
                    // even before its CRLF arrives.
                    if ((buffer.Position - currentLineStart) > MAX_HEADER_LINE_LENGTH)
                    {
                        throw new HttpParseException("HTTP header is too long: " + lineCount);
                    }
                }
            }
            // We need more data in order to complete the header and the relative
            // positioning of all the cursors must be preserved for next time.
            buffer.Position = buffer.Limit;
            return null;
        }

        public string GetStatusLine()
        {
            return data.Substring(0, starts[0] - 2);
        }

        /// <summary>
        /// A header matches only when its name starts a line, because the case-insensitive search
        /// window is just key.Length characters from each line start. The status line is never
        /// searched. For key "A:" in the example, idx is 14 and offset is 16, and the value spans
        /// 20-16-2 = 2 characters, " b", which is trimmed to "b". The method returns null when no
        /// line matches.
        /// </summary>
        public string Find(String key)
        {
            int i;
            for (i = 0; i < (starts.Length - 1); i++)
            {
                int start = starts[i];
                int idx = data.IndexOf(key, start, Math.Min(key.Length, data.Length - start), StringComparison.OrdinalIgnoreCase);
                if (idx != -1)
                {

                    int offset = idx + key.Length;
                    return data.Substring(offset, starts[i + 1] - offset - 2).Trim();
                }
            }
            return null;
        }
    }
}
