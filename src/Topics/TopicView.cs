using System;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// A view of a topic.
    /// </summary>
    ///
    /// <since>6.0.0</since>
    /// <preliminary>
    /// This type is currently in preliminary form and is subject to change in future releases.
    /// </preliminary>
    internal sealed class TopicView : Client.Features.ITopicView
    {
        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public string Specification { get; }

        /// <inheritdoc />
        public IReadOnlyCollection<string> Roles { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TopicView"/> class.
        /// </summary>
        ///
        /// <param name="name">The Topic View name.</param>
        /// <param name="specification">The Topic View specification.</param>
        /// <param name="roles">The set of roles allowed to read this Topic View.</param>
        public TopicView(
            string name,
            string specification,
            IReadOnlyCollection<string> roles)
        {
            // All three parts are required, so Equals, GetHashCode and ToString can use them
            // without null checks.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Specification = specification ?? throw new ArgumentNullException(nameof(specification));
            Roles = roles ?? throw new ArgumentNullException(nameof(roles));
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Roles are compared in order, so two views holding the same roles in a different
            // order are not equal.
            return obj is TopicView other &&
                Name.Equals(other.Name) &&
                Specification.Equals(other.Specification) &&
                Roles.SequenceEqual(other.Roles);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCode.Combine(
                Name.GetHashCode(),
                Specification.GetHashCode(),
                HashCode.GetValueHashCode(Roles));
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // string.Join on a single string just appends it; the roles are joined with single
            // spaces, so an empty role set prints nothing after "Roles=".
            return new System.Text.StringBuilder()
                .Append("Name=").Append(string.Join(" ", Name))
                .Append(", Specification=").Append(string.Join(" ", Specification))
                .Append(", Roles=").Append(string.Join(" ", Roles.Select(x => x.ToString())))
                .ToString();
        }
    }
}
