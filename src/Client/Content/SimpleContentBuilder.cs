/*
 * Collects bytes across calls to Put and PutString, and on Build wraps them together with the
 * builder's encoding in a Content object. Reset clears both the base builder state and the bytes.
 * Build leaves the bytes in place, so building twice without Reset yields content from the same
 * bytes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace EvteNex.ClientInterface.Client.Content {
    /// <summary>
    /// Default implementation of ISimpleContentBuilder.
    /// </summary>
    internal class SimpleContentBuilder : AbstractContentBuilder<ISimpleContentBuilder>,
            ISimpleContentBuilder {

        ///<inheritdoc/>
        public ISimpleContentBuilder Put(byte[] bytes) {
            if(bytes == null) {
                throw new ArgumentException("Null bytes.");
            }
            
            if(theBytes == null) {
                // The first array is stored as given, not copied, so later changes the caller
                // makes to it appear in the built content.
                theBytes = bytes;
            } else {
                // Each later Put allocates a combined array: 4 held bytes plus 3 new ones give a
                // 7-byte array with the new bytes starting at offset 4.
                byte[] bytesHolder = new byte[theBytes.Length + bytes.Length];

                Buffer.BlockCopy(theBytes, 0, bytesHolder, 0, theBytes.Length);
                Buffer.BlockCopy(bytes, 0, bytesHolder, theBytes.Length, bytes.Length);

                theBytes = bytesHolder;
            }

            return this;
        }

        ///<inheritdoc/>
        public ISimpleContentBuilder PutString(object data) {
            if(data == null) {
                throw new ArgumentException("Null data.");
            }

            // Strings are always encoded as UTF-8, whatever encoding the builder passes to Content
            // in Build.
            return Put(System.Text.Encoding.UTF8.GetBytes(data.ToString()));
        }

        ///<inheritdoc/>
        override public ISimpleContentBuilder Reset() {
            base.Reset();
            theBytes = null;
            return this;
        }

        ///<inheritdoc/>
        override public IContent Build() {
            return new EvteNex.ClientInterface.Content.Content(theBytes, this.Encoding);
        }

        // Are we our own builder?
        override protected ISimpleContentBuilder ThisBuilder() {
            return this;
        }
    
        // The bytes accumulated.
        private byte[] theBytes;
   }
}
