/*
 * Exercises CircularBuffer on its own: a fixed capacity drops the oldest values, and CopyTo, Pop
 * and Clear work on what remains.
 */
using System;
using EvteNex.ClientInterface.Collections;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// The public collections a program may use on its own.
    /// </summary>
    public class UtilitiesTests
    {
        [Fact]
        public void CircularBufferKeepsTheNewestValuesOldestFirst()
        {
            // With capacity 3, pushing 1 to 5 drops 1 and 2.
            var buffer = new CircularBuffer<int>(3);
            for (var i = 1; i <= 5; i++)
            {
                buffer.Push(i);
            }

            var copy = new int[4];
            // Copying from index 1 leaves copy[0] at its default 0.
            buffer.CopyTo(copy, 1);

            Assert.Equal(new[] { 3, 4, 5 }, buffer);
            Assert.Equal(new[] { 0, 3, 4, 5 }, copy);
            Assert.Equal(3, buffer.Pop());
            Assert.Equal(new[] { 4, 5 }, buffer);
            // Two values need slots 1 and 2 of an array of length 2, so the copy is rejected.
            Assert.Throws<IndexOutOfRangeException>(() => buffer.CopyTo(new int[2], 1));
            buffer.Clear();
            Assert.Empty(buffer);
            Assert.Throws<InvalidOperationException>(() => buffer.Pop());
        }
    }
}
