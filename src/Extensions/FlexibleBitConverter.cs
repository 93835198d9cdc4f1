using System;

namespace EvteNex.ClientInterface.Extensions
{
    /// <summary>
    /// Converts primitive values to and from bytes in a chosen <see cref="ByteOrder"/>, whatever the byte order of
    /// the machine.
    /// </summary>
    internal static class FlexibleBitConverter
    {
        /// <summary>
        /// Reads a 16-bit signed integer.
        /// </summary>
        /// <param name="value">The array to read from.</param>
        /// <param name="startIndex">The index of the first byte of the value.</param>
        /// <param name="byteOrder">The byte order of the value in the array.</param>
        /// <returns>The value read.</returns>
        public static short ToInt16(byte[] value, int startIndex, ByteOrder byteOrder)
        {
            return (short)ToUInt16(value, startIndex, byteOrder);
        }

        /// <summary>
        /// Reads a 16-bit unsigned integer.
        /// </summary>
        /// <param name="value">The array to read from.</param>
        /// <param name="startIndex">The index of the first byte of the value.</param>
        /// <param name="byteOrder">The byte order of the value in the array.</param>
        /// <returns>The value read.</returns>
        public static ushort ToUInt16(byte[] value, int startIndex, ByteOrder byteOrder)
        {
            return (ushort)Read(value, startIndex, 2, byteOrder);
        }

        /// <summary>
        /// Reads a 32-bit signed integer.
        /// </summary>
        /// <param name="value">The array to read from.</param>
        /// <param name="startIndex">The index of the first byte of the value.</param>
        /// <param name="byteOrder">The byte order of the value in the array.</param>
        /// <returns>The value read.</returns>
        public static int ToInt32(byte[] value, int startIndex, ByteOrder byteOrder)
        {
            return (int)ToUInt32(value, startIndex, byteOrder);
        }

        /// <summary>
        /// Reads a 32-bit unsigned integer.
        /// </summary>
        /// <param name="value">The array to read from.</param>
        /// <param name="startIndex">The index of the first byte of the value.</param>
        /// <param name="byteOrder">The byte order of the value in the array.</param>
        /// <returns>The value read.</returns>
        public static uint ToUInt32(byte[] value, int startIndex, ByteOrder byteOrder)
        {
            return (uint)Read(value, startIndex, 4, byteOrder);
        }

        /// <summary>
        /// Reads a 64-bit signed integer.
        /// </summary>
        /// <param name="value">The array to read from.</param>
        /// <param name="startIndex">The index of the first byte of the value.</param>
        /// <param name="byteOrder">The byte order of the value in the array.</param>
        /// <returns>The value read.</returns>
        public static long ToInt64(byte[] value, int startIndex, ByteOrder byteOrder)
        {
            return (long)ToUInt64(value, startIndex, byteOrder);
        }

        /// <summary>
        /// Reads a 64-bit unsigned integer.
        /// </summary>
        /// <param name="value">The array to read from.</param>
        /// <param name="startIndex">The index of the first byte of the value.</param>
        /// <param name="byteOrder">The byte order of the value in the array.</param>
        /// <returns>The value read.</returns>
        public static ulong ToUInt64(byte[] value, int startIndex, ByteOrder byteOrder)
        {
            return Read(value, startIndex, 8, byteOrder);
        }

        /// <summary>
        /// Reads a 16-bit, half-precision floating point value (IEEE 754-2008 binary16).
        /// </summary>
        /// <param name="value">The array to read from.</param>
        /// <param name="startIndex">The index of the first byte of the value.</param>
        /// <param name="byteOrder">The byte order of the value in the array.</param>
        /// <returns>The value read, widened to single precision.</returns>
        public static float ToHalf(byte[] value, int startIndex, ByteOrder byteOrder)
        {
            int bits = ToUInt16(value, startIndex, byteOrder);
            int sign = (bits >> 15) & 0x1;
            int exponent = (bits >> 10) & 0x1f;
            int mantissa = bits & 0x3ff;

            float result;
            if (exponent == 0)
            {
                // Zero or a subnormal number: mantissa * 2^-24.
                result = mantissa * (1.0f / (1 << 24));
            }
            else if (exponent == 0x1f)
            {
                result = mantissa == 0 ? float.PositiveInfinity : float.NaN;
            }
            else
            {
                // A normal number: (1024 + mantissa) * 2^(exponent - 25).
                result = (float)((0x400 + mantissa) * Math.Pow(2, exponent - 25));
            }

            return sign == 0 ? result : -result;
        }

        /// <summary>
        /// Reads a 32-bit, single-precision floating point value.
        /// </summary>
        /// <param name="value">The array to read from.</param>
        /// <param name="startIndex">The index of the first byte of the value.</param>
        /// <param name="byteOrder">The byte order of the value in the array.</param>
        /// <returns>The value read.</returns>
        public static float ToSingle(byte[] value, int startIndex, ByteOrder byteOrder)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(ToInt32(value, startIndex, byteOrder)), 0);
        }

        /// <summary>
        /// Reads a 64-bit, double-precision floating point value.
        /// </summary>
        /// <param name="value">The array to read from.</param>
        /// <param name="startIndex">The index of the first byte of the value.</param>
        /// <param name="byteOrder">The byte order of the value in the array.</param>
        /// <returns>The value read.</returns>
        public static double ToDouble(byte[] value, int startIndex, ByteOrder byteOrder)
        {
            return BitConverter.Int64BitsToDouble(ToInt64(value, startIndex, byteOrder));
        }

        /// <summary>
        /// Writes a 16-bit signed integer.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="buffer">The array to write to.</param>
        /// <param name="offset">The index of the first byte to write.</param>
        /// <param name="byteOrder">The byte order to write the value in.</param>
        public static void GetBytes(short value, byte[] buffer, int offset, ByteOrder byteOrder)
        {
            Write((ushort)value, buffer, offset, 2, byteOrder);
        }

        /// <summary>
        /// Writes a 16-bit unsigned integer.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="buffer">The array to write to.</param>
        /// <param name="offset">The index of the first byte to write.</param>
        /// <param name="byteOrder">The byte order to write the value in.</param>
        public static void GetBytes(ushort value, byte[] buffer, int offset, ByteOrder byteOrder)
        {
            Write(value, buffer, offset, 2, byteOrder);
        }

        /// <summary>
        /// Writes a 32-bit signed integer.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="buffer">The array to write to.</param>
        /// <param name="offset">The index of the first byte to write.</param>
        /// <param name="byteOrder">The byte order to write the value in.</param>
        public static void GetBytes(int value, byte[] buffer, int offset, ByteOrder byteOrder)
        {
            Write((uint)value, buffer, offset, 4, byteOrder);
        }

        /// <summary>
        /// Writes a 32-bit unsigned integer.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="buffer">The array to write to.</param>
        /// <param name="offset">The index of the first byte to write.</param>
        /// <param name="byteOrder">The byte order to write the value in.</param>
        public static void GetBytes(uint value, byte[] buffer, int offset, ByteOrder byteOrder)
        {
            Write(value, buffer, offset, 4, byteOrder);
        }

        /// <summary>
        /// Writes a 64-bit signed integer.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="buffer">The array to write to.</param>
        /// <param name="offset">The index of the first byte to write.</param>
        /// <param name="byteOrder">The byte order to write the value in.</param>
        public static void GetBytes(long value, byte[] buffer, int offset, ByteOrder byteOrder)
        {
            Write((ulong)value, buffer, offset, 8, byteOrder);
        }

        /// <summary>
        /// Writes a 64-bit unsigned integer.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="buffer">The array to write to.</param>
        /// <param name="offset">The index of the first byte to write.</param>
        /// <param name="byteOrder">The byte order to write the value in.</param>
        public static void GetBytes(ulong value, byte[] buffer, int offset, ByteOrder byteOrder)
        {
            Write(value, buffer, offset, 8, byteOrder);
        }

        /// <summary>
        /// Writes a 32-bit, single-precision floating point value.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="buffer">The array to write to.</param>
        /// <param name="offset">The index of the first byte to write.</param>
        /// <param name="byteOrder">The byte order to write the value in.</param>
        public static void GetBytes(float value, byte[] buffer, int offset, ByteOrder byteOrder)
        {
            GetBytes(BitConverter.ToInt32(BitConverter.GetBytes(value), 0), buffer, offset, byteOrder);
        }

        /// <summary>
        /// Writes a 64-bit, double-precision floating point value.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="buffer">The array to write to.</param>
        /// <param name="offset">The index of the first byte to write.</param>
        /// <param name="byteOrder">The byte order to write the value in.</param>
        public static void GetBytes(double value, byte[] buffer, int offset, ByteOrder byteOrder)
        {
            GetBytes(BitConverter.DoubleToInt64Bits(value), buffer, offset, byteOrder);
        }

        /// <summary>
        /// Reads <paramref name="size"/> bytes as an unsigned integer.
        /// </summary>
        private static ulong Read(byte[] value, int startIndex, int size, ByteOrder byteOrder)
        {
            value.CheckBounds(startIndex, size);

            ulong result = 0;
            for (int i = 0; i < size; i++)
            {
                // The byte at position i is the i-th most significant in big endian and the i-th
                // least significant in little endian.
                int index = byteOrder == ByteOrder.MostSignificantByte ? startIndex + i : startIndex + size - 1 - i;
                result = (result << 8) | value[index];
            }

            return result;
        }

        /// <summary>
        /// Writes the low <paramref name="size"/> bytes of <paramref name="value"/>.
        /// </summary>
        private static void Write(ulong value, byte[] buffer, int offset, int size, ByteOrder byteOrder)
        {
            buffer.CheckBounds(offset, size);

            for (int i = size - 1; i >= 0; i--)
            {
                // Filled from the least significant byte, which is last in big endian and first in
                // little endian.
                int index = byteOrder == ByteOrder.MostSignificantByte ? offset + i : offset + size - 1 - i;
                buffer[index] = (byte)value;
                value >>= 8;
            }
        }
    }
}
