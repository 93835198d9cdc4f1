/*
 * Builds and recognises service topic names, which all share one prefix.
 */
namespace EvteNex.ClientInterface.CommandServices.Services.V4
{
    internal static class V4ServiceTopicNames
    {
        private const string PREFIX = "@/";

        public static string ServiceToTopicName(string serviceName)
        {
            // For example, "auth" becomes "@/auth".
            return PREFIX + serviceName;
        }

        public static bool IsServiceTopic(string topicName)
        {
            return topicName.StartsWith(PREFIX);
        }
    }
}
