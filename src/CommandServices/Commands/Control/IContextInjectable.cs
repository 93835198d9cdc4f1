using System;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control
{
    using Conversation;
    
    /// <summary>
    /// An interface for commands that are injected with a <see cref="ConversationId"/>.
    /// </summary>
    internal interface IContextInjectable
    {
        /// <summary>
        /// Gets the <see cref="ConversationId"/> injected into this command.
        /// </summary>
        ConversationId Context { get; }
    }

    /// <summary>
    /// Base class for injectable commands.
    /// </summary>
    internal abstract class AbstractContextInjectable : IContextInjectable
    {
        /// <inheritdoc/>
        [System.ComponentModel.Localizable(false)]
        public ConversationId Context 
        {
            get
            {
                // A null context means it was never set, so reading throws instead of handing back
                // null.
                if (theContext == null)
                {
                    throw new InvalidOperationException("Context has not been set.");
                }
                return theContext;
            }

            set 
            {
                // The context is write-once: a second assignment throws even when the value is the
                // same.
                if (theContext != null)
                {
                    throw new InvalidOperationException("Context is already set.");
                }

                // Setting null leaves the context unset, so a later set still succeeds.
                theContext = value;
            }
        }

        /// <summary>
        /// Construct an instance of <see cref="AbstractContextInjectable"/>.
        /// </summary>
        /// <param name="context">
        /// The service conversation.
        /// </param>
        protected AbstractContextInjectable(ConversationId context)
        {
            // Goes through the property setter, so the write-once rule applies from construction.
            Context = context;
        }

        /// <summary>
        /// Obtains the <see cref="ConversationId"/> injected into this command.
        /// If the conversation has not been set and exception will not be thrown as would be the case when
        /// using the <see cref="Context"/> property.
        /// </summary>
        /// <returns>
        /// The <see cref="ConversationId"/>.
        /// </returns>
        protected ConversationId GetContextUnchecked()
        {
            // Used where an unset context must not throw, such as in Equals and hashing.
            return theContext;
        }

        /// <see cref="object.GetHashCode()" />
        public override int GetHashCode()
        {
            // Hashes the raw field so an instance with no context can still be hashed without
            // throwing.
            return HashCode.Calculate(HashCode.INITIAL_HASH, theContext);
        }

        /// <see cref="object.Equals(object)" />
        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(this, obj)) 
            {
                return true;
            }

            var other = obj as AbstractContextInjectable;
            
            if (other != null) 
            {
                // Any two subclasses with equal contexts compare equal; two instances with no
                // context also compare equal.
                return Object.Equals(theContext, other.GetContextUnchecked());
            }
            
            return false;
        }

        #region Instance Fields
        /// <summary>
        /// The injected <see cref="ConversationId"/>.
        /// </summary>
        private volatile ConversationId theContext;
        #endregion
    }
}
