using System.Diagnostics.CodeAnalysis;
using EvteNex.ClientInterface.Content;

namespace EvteNex.ClientInterface.Client.Content.Update
{

    /// <summary>
    /// An update carrying content and the action to perform with it.
    /// </summary>
    internal class ContentUpdate : IUpdate {
        /// <summary>
        /// Create a ContentUpdate of the given type with the given Content.
        /// </summary>
        /// @param updateType
        ///     The update type.
        /// @param update
        ///     The Content.
        public ContentUpdate(ContentUpdateAction action, IContent content) {
            Action = action;
            // Null content becomes an empty Content, so Equals, GetHashCode and ToString can use
            // Content without null checks.
            this.Content = content == null ? new EvteNex.ClientInterface.Content.Content() : content;
        }

        /// <summary>
        /// Update value.
        /// </summary>
        /// <value>
        /// The Content value of the update.
        /// </value>
        public IContent Content { get; private set; }

        /// <summary>
        /// Action to perform.
        /// </summary>
        /// <value>
        /// The type of update action.
        /// </value>
        public ContentUpdateAction Action { get; private set; }

        ///<inheritdoc/>
        public override int GetHashCode() {
            // The hash combines the same two members Equals compares, so equal updates always hash
            // alike.
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH, Content, Action);
        }

        ///<inheritdoc/>
        public override bool Equals(object obj) {
            // A reference match returns before the type test and the member comparison.
            if(obj == this) {
                return true;
            }

            ContentUpdate cu = obj as ContentUpdate;

            return cu != null && Action == cu.Action && Content.Equals(cu.Content);
        }

        ///<inheritdoc/>
        public override string ToString() {
            return string.Format("{0} : {1}", Action, Content);
        }
    }
}
