namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// A fully-qualified description of a <see cref="TopicView" /> with its name and the
    /// specification that will be used to create the view.
    /// </summary>
    internal sealed class NamedTopicViewSpecification
    {
        /// <summary>
        /// The name of the view.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The specification of the view.
        /// </summary>
        public string Specification { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">
        /// The name of the view.
        /// </param>
        /// <param name="specification">
        /// The specification of the view.
        /// </param>
        public NamedTopicViewSpecification(string name, string specification)
        {
            Name = name;
            Specification = specification;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // string.GetHashCode can differ between processes, so this hash is only meaningful
            // within one run.
            return HashCode.Combine(new[] { Name.GetHashCode(), Specification.GetHashCode() });
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            var other = obj as NamedTopicViewSpecification;
            // String == is an ordinal, case-sensitive comparison, matching the per-string hashes
            // used in GetHashCode.
            return other != null && Name == other.Name && Specification == other.Specification;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Values are not quoted, so a name containing ", Specification=" would make this
            // output ambiguous.
            return $"Name={Name}, Specification={Specification}";
        }
    }
}
