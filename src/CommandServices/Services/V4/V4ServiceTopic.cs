namespace EvteNex.ClientInterface.CommandServices.Services.V4
{
    /// <summary>
    ///     Contains the name of the `Service` topic.
    /// </summary>
    /// <remarks>
    ///     This is required when sending control and service commands
    ///     as these are addressed to the `Service` topic.
    ///     The topic does not need to be created.
    ///     Special handling is required on the part of the server or
    ///     proxy which receives `Service` commands.
    /// </remarks>
    internal static class V4ServiceTopic
    {
        /// <summary>
        /// Exact name match only; a name that merely starts with "@" is not the service topic.
        /// </summary>
        public static readonly string SERVICE_TOPIC_NAME = "@";

        public static bool IsServiceTopic(string topicName)
        {
            // This is an ordinal, case-sensitive comparison, and it throws if topicName is null.
            return topicName.Equals(SERVICE_TOPIC_NAME);
        }
    }
}
