namespace EvteNex.ClientInterface.Client.Types
{
    /// <summary>
    /// Permissions that can be granted without reference to a topic.
    /// </summary>
    public enum GlobalPermission : byte
    {
        /// <summary>
        /// Permission to negotiate a control session.
        /// Required to upgrade to a control session.
        /// </summary>
        AUTHENTICATE,

        /// <summary>
        /// Permission to view the client sessions connected to the current Server instance.
        /// Required to resolve client sessions and fetch properties of other client sessions.
        /// </summary>
        VIEW_SESSION,

        /// <summary>
        /// Permission to modify client sessions on the current Server.
        /// Required to terminate sessions and update session properties.
        /// </summary>
        MODIFY_SESSION,

        /// <summary>
        /// Permission to register message handlers with the current Server.
        /// </summary>
        /// <remarks>
        /// Required to accept sent messages and respond to requests.
        /// Note that the message key must also be allow-listed in the current server
        /// message settings configuration options to allow a message handler to be registered.
        /// </remarks>
        REGISTER_HANDLER,

        /// <summary>
        /// Permission to view the configuration, metrics, status of the server instance and a
        /// limited view of the other nodes in the cluster.
        /// Required to fetch server information.
        /// </summary>
        VIEW_SERVER,

        /// <summary>
        /// Permission to stop the current or remote Server.
        /// Required to shut down the current server to shut down a remote server.
        /// Also permits specific blocking enquiry operations that may affect other sessions.
        /// </summary>
        CONTROL_SERVER,

        /// <summary>
        /// Permission to view security configuration and client principal information.
        /// Required to fetch security information, browse roles and fetch role, per-topic and global permission membership,
        /// fetch security store information
        /// </summary>
        VIEW_SECURITY,

        /// <summary>
        /// Permission to modify the security configuration.
        /// Required to add and remove roles and permissions and modify security store.
        /// </summary>
        MODIFY_SECURITY,

        /// <summary>
        ///     Unknown permission.
        /// </summary>
        UNKNOWN,

        /// <summary>
        ///     Permission to receive topic views notifications.
        ///     Required to register for topic views notifications.
        /// </summary>
        READ_TOPIC_VIEWS,

        /// <summary>
        ///     Permission to create and remove topic views.
        ///     Required to create, remove and find topic views.
        /// </summary>
        MODIFY_TOPIC_VIEWS,
    }
}
