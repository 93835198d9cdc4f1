/*
 * Presents an ITopicSpecification through the ITopicDetails interface, always at BASIC level. The
 * topic type comes straight from the specification, and attributes are read from its properties
 * through the nested DetailsAttributes. Each read of Schema or Attributes builds a new object
 * rather than returning a cached one.
 */
namespace EvteNex.ClientInterface.Client.Internal.Routing {

	using Client.Topics.Details;
	using Client.Topics;
	using TopicDetails.Details;

	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A simple implementation that tells a little about a Topic node.
	/// <para>
	/// Note that {@link #getLevel stating detail level} in this implementation is Client.Topics.TopicDetailsLevel.BASIC.
	/// </para>
	/// </summary>
	/// <seealso cref="Client.Topics.TopicDetailsLevel"/>
	sealed class SimpleTopicDetails : ITopicDetails {

		private readonly ITopicSpecification specification;

		public TopicDetailsLevel Level {
			get {
				return TopicDetailsLevel.BASIC;
			}
		}

		public TopicType Type {
			get {
				return specification.Type;
			}
		}

		public ITopicDetailsSchema Schema {
			get {
				// A fresh TopicSchema is built on every read, and nothing from the specification
				// feeds into it.
				return new TopicSchema();
			}
		}

		public ITopicDetailsAttributes Attributes {
			get {
				return new DetailsAttributes(specification);
			}
		}

		public SimpleTopicDetails(ITopicSpecification specification) {
			this.specification = specification;
		}

		public override String ToString() {
			return specification.ToString();
		}

		sealed class DetailsAttributes : ITopicDetailsAttributes {
			private readonly ITopicSpecification specification;

			public DetailsAttributes(ITopicSpecification specification) {
				this.specification = specification;
			}

			public IDictionary<String, String> Properties {
				get {
					// Copies the specification's properties into a new dictionary, so callers who
					// edit the result leave the specification untouched.
					return System.Linq.Enumerable.ToDictionary(specification.Properties, pair => pair.Key, pair => pair.Value);
				}
			}

			public String Reference {
				get {
					return null;
				}
			}

			public Boolean TidiesOnUnsubscribe {
				get {
					// Boolean.Parse accepts only "true" or "false", ignoring case, so any other
					// stored value makes this getter throw.
					return Boolean.Parse(specification.Properties[TopicSpecificationProperty.TidyOnUnsubscribe]);
				}
			}
		}

	}

}
