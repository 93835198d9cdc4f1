using System;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Security.Listener;
using EvteNex.ClientInterface.Utils.Hash;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// This calls encapsulates a named <see cref="TopicView" /> specification used in the <seealso cref="ITopicViewControl" />
    /// interface to create <see cref="TopicView" />
    /// </summary>
    internal sealed class NamedTopicViewSpecification
    {
        /// <summary>
        /// the name of the topic view
        /// </summary>
        public string Name { get; }

        ///<summary>
        /// The topic view specification.
        ///</summary> 
        public string Specification { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedTopicViewSpecification" /> class.
        /// <para>
        /// WARNING:- If the specification isn't well formed an exception will be thrown by the server when attempting to create the view.
        /// </para>
        /// </summary>
        /// <param name="name">The name of the view.</param>
        /// <param name="specification">The specification defining the topic view.</param>
        public NamedTopicViewSpecification(string name, string specification)
        {
            // Neither value is checked for null here, yet GetHashCode calls GetHashCode on both
            // and would throw on a null.
            this.Name = name;
            this.Specification = specification;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes both fields, matching Equals, which compares Name and Specification together.
            return HashCode.Combine(Name.GetHashCode(), Specification.GetHashCode());
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            if (!(obj is NamedTopicViewSpecification objAsNamedTopicViewSpecification))
            {
                return false;
            }

            // String equality is ordinal and case-sensitive, so names differing only in case are
            // different specifications.
            return Name == objAsNamedTopicViewSpecification.Name
                && Specification == objAsNamedTopicViewSpecification.Specification;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "Name=" + Name + ", Specification=" + Specification;
        }
    }
}
