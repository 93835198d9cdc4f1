/*
 * Wraps a content object in an update tagged with one of three actions: update, replace or apply.
 * Each method rejects null content, which the ContentUpdate constructor would otherwise swap for
 * empty content.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace EvteNex.ClientInterface.Client.Content.Update {

    /// <summary>
    /// Default implementation of IContentUpdateFactory.
    /// </summary>
    internal class ContentUpdateFactory : IContentUpdateFactory {

        ///<inheritdoc/>
        public IUpdate Update(IContent content) {
            // Checking here makes missing content fail at the factory instead of quietly becoming
            // an empty update.
            if(content == null) {
                throw new ArgumentNullException("content");
            }

            return new ContentUpdate(ContentUpdateAction.UPDATE, content);
        }

        ///<inheritdoc/>
        public IUpdate Replace(IContent content) {
            if(content == null) {
                throw new ArgumentNullException("content");
            }

            return new ContentUpdate(ContentUpdateAction.REPLACE, content);
        }

        ///<inheritdoc/>
        public IUpdate Apply(IContent content) {
            if(content == null) {
                throw new ArgumentNullException("content");
            }

            return new ContentUpdate(ContentUpdateAction.APPLY, content);
        }
    }
}
