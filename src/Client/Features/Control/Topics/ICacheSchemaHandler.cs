using System;
using System.Globalization;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using EvteNex.ClientInterface.Client.Callbacks;
    using EvteNex.ClientInterface.Client.Topics;

    /// <summary>
    /// A callback handler instance can be supplied in the <see cref="ControlSessionProperties"/>
    /// which is then registered in the <see cref="ISchemaCache"/>. The callback can be used
    /// to listen to updates to the cache. The <see cref="OnSchemaCached"/> method for
    /// this type is called when an <see cref="ISchemaId"/> is cached, which will have originated from in an
    /// inbound data notification and therefore will also contain the schema. This can be used to correlate
    /// changes to specific topic names with the corresponding schemas.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ICacheSchemaHandler<in TC> : IContextCallback<TC>
    {
        /// <summary>
        /// Invoked when a schema is cached.
        /// </summary>
        /// <param name="schemaId">The schema id of the schema cached</param>
        /// <param name="context">The context supplied on the <see cref="ICacheSchemaHandler{TC}"/></param>
        void OnSchemaCached(ISchemaId schemaId, TC context);
    }
}
