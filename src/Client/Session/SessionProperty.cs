namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// Special known session properties that can be used to configure a session.
    /// </summary>
    public static class SessionProperty
    {
        /// <summary>
        /// Indicates all fixed session properties.
        /// </summary>
        /// <remarks>
        /// Used when registering a message handler to indicate that all fixed session properties
        /// are required with updates.
        /// </remarks>
        public const string ALL_FIXED_PROPERTIES = "*F";

        /// <summary>
        /// Indicates all user session properties.
        /// </summary>
        /// <remarks>
        /// Used when registering a message handler to indicate that all user session properties
        /// are required with updates.
        /// </remarks>
        public const string ALL_USER_PROPERTIES = "*U";

        /// <summary>
        /// The session ID.
        /// </summary>
        public const string SESSION_ID       = "$SessionId";

        /// <summary>
        /// The principal.
        /// </summary>
        /// <remarks>
        /// <para>Identifier for principal associated with client session.</para>
        /// </remarks>
        public const string PRINCIPAL        = "$Principal";

        /// <summary>
        /// The connection type.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Identifies the type of connection that the client uses to connect to the
        /// serve. For built-in connectors this value is one of <code>HTTP</code>,
        /// <code>HTTPS</code> or <code>NETTY</code>.
        /// </para>
        /// </remarks>
        public const string CONNECTOR        = "$Connector";

        /// <summary>
        /// The transport.
        /// </summary>
        /// <remarks>
        /// <para>Identifies the level of secure transport used. Possible values are */
        /// <code>None</code>, <code>SSL</code> or <code>WSSL</code></para>
        /// </remarks>
        public const string TRANSPORT        = "$Transport";

        /// <summary>
        /// The client type.
        /// </summary>
        /// <remarks>
        /// Indicates the type of client performing the connection.
        /// </remarks>
        public const string CLIENT_TYPE      = "$ClientType";

        /// <summary>
        /// The country.
        /// </summary>
        /// <remarks>
        /// Geographical location of client session represented by country using ISO-3166-1 alpha-2
        /// format.
        /// </remarks>
        public const string COUNTRY          = "$Country";

        /// <summary>
        /// The language.
        /// </summary>
        /// <remarks>
        /// Geographical location of client session represented by language using ISO-639-1 2-letter
        /// lower case format.
        /// </remarks>
        public const string LANGUAGE         = "$Language";

        /// <summary>
        /// The server's name.
        /// </summary>
        public const string SERVER_NAME      = "$ServerName";

        /// <summary>
        /// The client's IP address as seen by the server.
        /// </summary>
        public const string CLIENT_IP        = "$ClientIP";

        /// <summary>
        /// The latitude.
        /// </summary>
        public const string LATITUDE         = "$Latitude";

        /// <summary>
        /// The longitude.
        /// </summary>
        public const string LONGITUDE        = "$Longitude";

        /// <summary>
        /// MQTT client id.
        /// </summary>
        public const string MQTT_CLIENT_ID   = "$MQTTClientId";

        /// <summary>
        /// The time when the client session was created.
        /// </summary>
        public const string START_TIME       = "$StartTime";

        /// <summary>
        /// The time when the client session will likely expire.
        /// </summary>
        public const string EXPIRY_TIME      = "$ExpiryTime";

        /// <summary>
        /// A list of roles or group memberships assigned to the client session.
        /// </summary>
        public const string ROLES            = "$Roles";

        /// <summary>
        /// The type of the gateway client associated with the client session.
        /// </summary>
        public const string GATEWAY_TYPE     = "$GatewayType";

        /// <summary>
        /// The gateway client session identifier.
        /// </summary>
        public const string GATEWAY_ID       = "$GatewayId";

        /// <summary>
        /// The environment of a client which has been self-categorised e.g. DEVELOPMENT, PRODUCTION
        /// </summary>
        public const string ENVIRONMENT      = "$Environment";
    }
}
