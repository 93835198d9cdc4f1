/*
 * Writes JSON text to a stream, one value or bracket per call. Each value and container start goes
 * through NextItem, which has WriterContext count it. NextItem writes a comma before every item
 * after the first at the current level and, inside an object, the field name stored earlier by
 * SetFieldname. Container ends only pop WriterContext, which throws when they do not match the
 * open container. Output stays in the StreamWriter's buffer until Flush.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Globalization;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.IO.JSON
{
    internal sealed class JSONWriter
    {
        private sealed class WriterContext
        {
            private readonly Stack<Context> contextStack = new Stack<Context>();
            private Context current = new Context { Type = ContextType.ROOT, Length = 0 };

            public bool IsObject => current.Type == ContextType.OBJECT;

            public int Length => current.Length;

            private enum ContextType
            {
                ROOT,
                ARRAY,
                OBJECT,
            }

            private struct Context
            {
                public ContextType Type;
                public int Length;
            }

            /// <summary>
            /// The top level takes a single value; a second one throws InvalidOperationException.
            /// </summary>
            public void NextItem()
            {
                switch (current.Type)
                {
                    case ContextType.ROOT:
                        if (current.Length != 0)
                        {
                            throw new InvalidOperationException();
                        }

                        current.Length++;
                        break;
                    case ContextType.ARRAY:
                    case ContextType.OBJECT:
                        current.Length++;
                        break;
                }
            }

            public void BeginArray()
            {
                contextStack.Push(current);
                current.Type = ContextType.ARRAY;
                current.Length = 0;
            }

            public void BeginObject()
            {
                contextStack.Push(current);
                current.Type = ContextType.OBJECT;
                current.Length = 0;
            }

            public void EndArray()
            {
                if (current.Type != ContextType.ARRAY)
                {
                    throw new InvalidOperationException("Invalid end of array.");
                }

                current = contextStack.Pop();
            }

            public void EndObject()
            {
                if (current.Type != ContextType.OBJECT)
                {
                    throw new InvalidOperationException("Invalid end of object.");
                }

                current = contextStack.Pop();
            }
        }

        private sealed class InvariantStreamWriter : StreamWriter
        {
            /// <summary>
            /// Write(long) and Write(double) format through this provider, so numbers use '.' as
            /// the decimal separator whatever the current culture is.
            /// </summary>
            public override IFormatProvider FormatProvider { get; } = CultureInfo.InvariantCulture;

            /// <summary>
            /// UTF-8 without a byte order mark, throwing on invalid characters, with a
            /// 1024-character buffer; the last argument leaves outputStream open when the writer is
            /// disposed.
            /// </summary>
            public InvariantStreamWriter(Stream outputStream)
                : base(outputStream, new UTF8Encoding(false, true), 1024, true)
            {
            }
        }

        private readonly StreamWriter writer;
        private readonly WriterContext context;

        public Stream BaseStream => writer.BaseStream;

        private readonly StringBuilder stringBuilder = new StringBuilder(capacity: 1024);
        /// <summary>
        /// Holds the pending quoted name and colon, which NextItem writes and clears before the
        /// next value in an object.
        /// </summary>
        private string fieldName;

        public JSONWriter(Stream outputStream)
        {
            writer = new InvariantStreamWriter(outputStream);
            context = new WriterContext();
        }

        public void WriteArrayStart()
        {
            // NextItem runs at the parent level before the push, so the comma and field name go in
            // front of the array.
            NextItem();
            context.BeginArray();
            writer.Write('[');
        }

        public void WriteArrayEnd()
        {
            context.EndArray();
            writer.Write(']');
        }

        public void WriteObjectStart()
        {
            NextItem();
            context.BeginObject();
            writer.Write('{');
        }

        public void WriteObjectEnd()
        {
            context.EndObject();
            writer.Write('}');
        }

        public void WriteNull()
        {
            NextItem();
            writer.Write("null");
        }

        public void Write(bool value)
        {
            NextItem();
            writer.Write(value ? "true" : "false");
        }

        public void Write(long value)
        {
            NextItem();
            writer.Write(value);
        }

        public void Write(double value)
        {
            NextItem();
            writer.Write(value);
        }

        public void SetFieldname(string name)
        {
            // A name may be set only inside an object and only when none is pending, so two calls
            // without a value between them throw.
            if (!context.IsObject || fieldName != null)
            {
                throw new InvalidOperationException();
            }

            stringBuilder.Clear();
            fieldName = "\"" + name.Escape(stringBuilder, true) + "\":";
        }

        public void Write(string value)
        {
            NextItem();
            stringBuilder.Clear();
            writer.Write("\"" + value.Escape(stringBuilder, true) + "\"");
        }

        public void Write(byte[] value, int offset, int length)
        {
            NextItem();
            // Base64 needs 4 characters per 3 bytes, rounded up to a multiple of 4: 5 bytes give
            // (long)6.67 = 6, raised to 8, and 3 bytes give exactly 4.
            long count = (long)(length * 4.0 / 3);
            if (count % 4 != 0)
            {
                count += 4 - (count % 4);
            }

            char[] buffer = new char[count];
            Convert.ToBase64CharArray(value, offset, length, buffer, 0);
            writer.Write('"');
            writer.Write(buffer, 0, buffer.Length);
            writer.Write('"');
        }

        /// <summary>
        /// Nothing reaches the stream until the 1024-character buffer fills or this is called.
        /// </summary>
        public void Flush()
        {
            writer.Flush();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void NextItem()
        {
            context.NextItem();
            // Length was just incremented, so 1 marks the first item, which needs no comma. In an
            // object the comma comes before the pending name, giving comma, name, colon, value.
            if (context.Length > 1)
            {
                writer.Write(',');
            }
            if (context.IsObject)
            {
                writer.Write(fieldName);
                fieldName = null;
            }
        }
    }
}
