/*
 * Wraps the count from a socket read, where -1 means end of stream and 0 means nothing read. Read
 * maps those two cases to shared instances and builds a new one for any positive count, while
 * equality, hashing and text all depend only on the count.
 */
using System;
using System.Text;

namespace EvteNex.DiffusionCore.Connection.Sockets
{
    internal class ReadResult
    {
        private static readonly ReadResult EOF = new ReadResult(-1);
        private static readonly ReadResult EMPTY = new ReadResult(0);

        public int BytesRead { get; private set; }

        public ReadResult(int bytesRead)
        {
            BytesRead = bytesRead;
        }

        public static ReadResult Eof()
        {
            return EOF;
        }

        public static ReadResult Empty()
        {
            return EMPTY;
        }

        /// <summary>
        /// Counts below -1 throw, e.g. Read(-2) fails while Read(-1) returns the shared EOF
        /// instance.
        /// </summary>
        public static ReadResult Read(int bytesRead)
        {
            if (bytesRead < -1)
            {
                throw new ArgumentException();
            }
            else if (bytesRead == -1)
            {
                return ReadResult.Eof();
            }
            else if (bytesRead == 0)
            {
                return ReadResult.Empty();
            }
            return new ReadResult(bytesRead);
        }

        public bool IsEof => BytesRead == -1;

        /// <summary>
        /// Compares by count, so a ReadResult built with -1 through the public constructor equals
        /// EOF even though it is a different object.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }

            ReadResult other = (ReadResult) obj;
            if (BytesRead != other.BytesRead)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return BytesRead.GetHashCode();
        }

        /// <summary>
        /// Prints "EOF" for end of stream and otherwise "Bytes Read=" followed by the count, e.g.
        /// "Bytes Read=0" for an empty read.
        /// </summary>
        public override String ToString()
        {
            if (IsEof)
            {
                return "EOF";
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("Bytes Read={0}", BytesRead);

                return builder.ToString();
            }
        }
    }
}
