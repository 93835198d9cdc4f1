/*
 * Compresses and decompresses ByteBuffer contents through static Deflate and Inflate entry points.
 * Each call borrows a DiffusionDeflater or DiffusionInflater from a shared stack, runs it and
 * pushes it back. The lazily built singleton's constructor seeds each stack with one instance, and
 * a caller that finds a stack empty builds a fresh one. Because every borrowed instance is
 * returned in a finally block, each stack grows to the largest number of concurrent callers seen.
 * A NotCompressedException from deflation reaches the caller after the deflater has been returned.
 */
using System;
using System.Collections.Generic;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Exceptions;

namespace EvteNex.DiffusionCore.Compression
{
    internal class CompressionFactory
    {
        private static readonly object syncRoot = new object();
        private static volatile CompressionFactory theInstance;
        /// <summary>
        /// Each push and pop on these stacks is done under a lock on the stack itself.
        /// </summary>
        private static Stack<DiffusionDeflater> theDeflaters;
        private static Stack<DiffusionInflater> theInflaters;

        /// <summary>
        /// Double-checked locking: the volatile field lets the unlocked read see a fully built
        /// instance, and the second check under syncRoot stops two threads from both running the
        /// constructor, which would replace the static stacks.
        /// </summary>
        static CompressionFactory Instance
        {
            get
            {
                if (theInstance == null)
                {
                    lock (syncRoot)
                    {
                        if (theInstance == null)
                        {
                            theInstance = new CompressionFactory();
                        }
                    }
                }
                return theInstance;
            }
        }

        private CompressionFactory()
        {
            theDeflaters = new Stack<DiffusionDeflater>();
            theDeflaters.Push(new DiffusionDeflater());
            theInflaters = new Stack<DiffusionInflater>();
            theInflaters.Push(new DiffusionInflater());
        }

        public static void Deflate(
            ByteBuffer inputBuffer, ByteBuffer outputBuffer)
        {
            Instance.DeflateImpl(inputBuffer, outputBuffer);
        }

        public static void Inflate(
            ByteBuffer inputBuffer, ByteBuffer outputBuffer)
        {
            Instance.InflateImpl(inputBuffer, outputBuffer);
        }

        void DeflateImpl(
            ByteBuffer inputBuffer, ByteBuffer outputBuffer)
        {
            DiffusionDeflater deflater;
            try
            {
                // Stack.Pop throws InvalidOperationException when the stack is empty, and that is
                // the signal to build a new deflater; e.g. with three concurrent callers, two get
                // new deflaters and the stack later holds three.
                lock (theDeflaters) deflater = theDeflaters.Pop();
            }
            catch (InvalidOperationException)
            {
                deflater = new DiffusionDeflater();
            }
                
            try
            {
                deflater.Deflate(inputBuffer, outputBuffer);
            }
            catch (NotCompressedException)
            {
                throw;
            }
            finally
            {
                lock (theDeflaters) theDeflaters.Push(deflater);
            }
        }

        void InflateImpl(
            ByteBuffer inputBuffer, ByteBuffer outputBuffer)
        {
            DiffusionInflater inflater;
            try
            {
                lock (theInflaters) inflater = theInflaters.Pop();
            }
            catch (InvalidOperationException)
            {
                inflater = new DiffusionInflater();
            }

            try
            {
                inflater.Inflate(inputBuffer, outputBuffer);
            }
            catch (NotCompressedException)
            {
                throw;
            }
            finally
            {
                lock (theInflaters) theInflaters.Push(inflater);
            }
        }
    }
}
