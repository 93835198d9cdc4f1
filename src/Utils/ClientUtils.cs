using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Subscription;
using EvteNex.ClientInterface.TopicSelectors;

namespace EvteNex.ClientInterface.Utils {
    /// <summary>
    /// A collection of shared client-related utilities.
    /// </summary>
    static class ClientUtils {

        /// <summary>
        /// Converts a map of scopes and <see cref="StringTopicSelectionList"/> to a map of
        /// scopes and <see cref="List{T}"/> of <seealso cref="ITopicSelection"/>.
        /// </summary>
        /// <param name="scopes">The map to convert.</param>
        /// <param name="topicSelectorParser">The topic selector parser.</param>
        /// <returns>The converted map.</returns>
        public static Dictionary<string, List<ITopicSelection>> ConvertSelectorMap(
            Dictionary<string, StringTopicSelectionList> scopes,
            ITopicSelectorParser topicSelectorParser)
        {
            // Each selector expression is parsed eagerly, so one parse failure aborts the whole
            // conversion. Selections keep their source order within each scope.
            var selections = new Dictionary<string, List<ITopicSelection>>();

            foreach(var map in scopes) {
                var topicSelections = new List<ITopicSelection>();
                foreach(var selection in map.Value.Selections) {
                    topicSelections.Add(
                        new TopicSelection(
                            topicSelectorParser.Parse(selection.SelectorExpression), selection.Type
                        )
                    );
                }
                selections.Add(map.Key, topicSelections);
            }

            return selections;
        }

        /// <summary>
        /// Validate the values of a selection scope
        /// <para>
        /// Reserved selection scopes must not be used as input.
        /// </para>  
        /// @param scope  The selection scope to validate.
        /// return the scope if it is valid, e.g. not null and not reserved.
        /// @throws ArgumentException if the scope provided does not pass validation.
        /// @throws ArgumentNullException if the scope is null.
        /// </summary>
        public static string ValidateSelectionScope(string scope)
        {
            // The "$" prefix marks reserved scopes. An empty string passes both checks and is
            // returned.
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }
            if (scope.StartsWith("$"))
            {
                throw new ArgumentException("Scope '" + scope + "' must not start with the character $");
            }
            return scope;
        }
    }
}
