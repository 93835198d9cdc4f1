/*
 * Holds one decoded fetch reply: a list of per-topic property maps, the topic results, and a flag
 * for whether more results remain. Instances are compared by value. Equality and hashing use the
 * flag, the property maps and the results, and the nested comparer compares each map by its
 * content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvteNex.ClientInterface.Topics.Fetch
{
    internal sealed class FetchQueryResult
    {
        public IReadOnlyList<IReadOnlyDictionary<string, string>> Properties { get; }
        public IReadOnlyCollection<FetchTopicResult> Results { get; }
        public bool HasMore { get; }

        public FetchQueryResult(IReadOnlyList<IReadOnlyDictionary<string, string>> properties,
            IReadOnlyCollection<FetchTopicResult> results,
            bool hasMore)
        {
            // Null properties or results are rejected here, so the other members can use both
            // without null checks.
            Properties = properties ?? throw new ArgumentNullException(nameof(properties));
            Results = results ?? throw new ArgumentNullException(nameof(results));
            HasMore = hasMore;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            
            if (!(obj is FetchQueryResult otherResult))
            {
                return false;
            }

            // The property list is compared in order but each map by content, so [{a:1,b:2}]
            // equals [{b:2,a:1}]; results are compared in order with their own Equals.
            return HasMore == otherResult.HasMore &&
                   Properties.SequenceEqual(otherResult.Properties, Comparer.INSTANCE.Value) &&
                   Results.SequenceEqual(otherResult.Results);
        }

        public override int GetHashCode()
        {
            // Hashes the same three parts, using the same map comparer as Equals, so value-equal
            // instances hash alike.
            return HashCode.Combine(
                HasMore.GetHashCode(),
                HashCode.GetValueHashCode(Properties, Comparer.INSTANCE.Value),
                HashCode.GetValueHashCode(Results)
            );
        }

        public override string ToString()
        {
            // Each map renders as [{key : value}, ...], giving output such as HasMore=True,
            // Properties=[[{k : v}]], Results=[{...}].
            var propertiesString = Properties.Select(x => "[" + string.Join(", ", x.Select(y => "{" +y.Key + " : " + y.Value + "}")) + "]");
           
            return new StringBuilder()
                .Append("HasMore=").Append(HasMore)
                .Append(", Properties=[").Append(string.Join(", ", propertiesString)).Append("]")
                .Append(", Results=[").Append(string.Join(", ", Results.Select(x => $"{{{x}}}"))).Append("]")
                .ToString();
        }
        
        private sealed class Comparer : EqualityComparer<IReadOnlyDictionary<string, string>>
        {
            public static readonly Lazy<Comparer> INSTANCE = new Lazy<Comparer>(() => new Comparer());

            /// <summary>
            /// Dictionary keys are unique, so equal counts plus no pair of x missing from y means
            /// the same entries; a key present in both with different values counts as missing.
            /// </summary>
            public override bool Equals(IReadOnlyDictionary<string, string> x, IReadOnlyDictionary<string, string> y)
            {
                return x.Count == y.Count
                       && !x.Except(y).Any();
            }

            public override int GetHashCode(IReadOnlyDictionary<string, string> obj)
            {
                return HashCode.GetKeyValueHashCode(obj);
            }
        }
        
        
    }
}
