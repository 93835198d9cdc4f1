using System;
using EvteNex.ClientInterface.Client.Content;

namespace EvteNex.ClientInterface.Client.Content.Update {
    /// <summary>
    /// An <see cref="IUpdateFactories"/> that supplies no update factories;
    /// <see cref="GetFactory{TF}"/> always returns the default value.
    /// </summary>
    [Obsolete("This is only useful with TopicType.RECORD or TopicType.SINGLE_VALUE topics which are removed. This will be removed in a future release.", false)]
    public class UpdateFactories : IUpdateFactories {

        /// <inheritdoc/>
        public TF GetFactory<TF>(Type factoryType) where TF : IUpdateFactory {
            // No factory type is supported, so callers receive null for reference types and must
            // handle it.
            return default(TF);
        }
    }
}
