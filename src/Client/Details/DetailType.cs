using System;

namespace EvteNex.ClientInterface.Client.Details
{
    /// <summary>
    /// Describes the variety of session details which may be requested.
    /// </summary>
    /// <seealso cref="ISessionDetails"/>
    [Obsolete("DetailType is only used by the ISessionDetails interface which is also deprecated. This enum will be removed in a future release.")]
    public enum DetailType : byte
    {
        /// <summary>
        /// Reserved constant identifying the client summary detail type.
        /// This is included in the details if present in the session identity.
        /// </summary>
        SUMMARY = 0,

        /// <summary>
        /// Reserved constant identifying the client location detail type. This is included
        /// in the details if present in the session identity.
        /// </summary>
        LOCATION = 1,

        /// <summary>
        /// Reserved constant identifying the name of the connector by which a session has
        /// connected to the server. This should be the valid name by which that connection
        /// can be specified, i.e. it is the name of an active connection ready for redirect operations.
        /// </summary>
        CONNECTOR_NAME = 2,

        /// <summary>
        /// Reserved constant identifying the name of the server to which a session has connected.
        /// If present, this value is characterised already in the session's identity.
        /// </summary>
        SERVER_NAME = 3
    }
}
