using System;
using System.Text;

using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// The base implementation of details about a topic.
	/// </summary>
	/// 
	/// <since>4.3</since>
	internal abstract class TopicDetails : IInternalTopicDetails
	{
		/// <summary>
		/// A convienence reference to delegate object defaults to nothing.
		/// </summary>
		public static readonly None NONE = new None();

		/// <summary>
		/// Unique reference of this topic details.
		/// </summary>
		private readonly int theReference;

		/// <summary>
		/// The next unique object reference to be used.
		/// </summary>
		private static int _theNextReference = 1;

		/// <summary>
		/// The specification level of this topic details, basic, schema or full.
		/// </summary>
		public TopicDetailsLevel Level
		{
			get;
			private set;
		}

		/// <summary>
		/// The type of this topic details.
		/// </summary>
		public TopicType Type
		{
			get;
			private set;
		}

		/// <summary>
		/// The schema of this topic details, if any.
		/// </summary>
		public ITopicDetailsSchema Schema
		{
			get;
			private set;
		}

		/// <summary>
		/// The attributes of this topic details, if any.
		/// </summary>
		public ITopicDetailsAttributes Attributes
		{
			get;
			private set;
		}

		/// <summary>
		/// An internal specification useful for internal operations.
		/// </summary>
		public ITopicSpecification TopicSpecification
		{
			get;
			private set;
		}

		/// <summary>
		/// The unique object reference.
		/// </summary>
		public int Reference
		{
			get
			{
				return theReference;
			}
		}

		/// <summary>
		/// Construct a new instance of this object from the given parameters.
		/// 
		/// <param name="type">
		/// The type of topic details.
		/// </param>
		/// 
		/// <param name="schema">
		/// The schema if any.
		/// </param>
		/// 
		/// <param name="attributes">
		/// The attributes if any.
		/// </param>
		/// </summary>
		protected TopicDetails(TopicType type, ITopicDetailsSchema schema, ITopicDetailsAttributes attributes)
		{
			// The increment is not atomic, so instances built on different threads at the same
			// moment may get the same reference.
			theReference = _theNextReference++;
			Type = type;

			// The three levels follow from what is supplied: no schema and no attributes gives
			// BASIC, a schema alone gives SCHEMA, and both give FULL.
			if (schema == null)
			{
				Schema = null;
				if (attributes == null)
				{
					Attributes = null;
					Level = TopicDetailsLevel.BASIC;
					TopicSpecification = new Client.Topics.Details.TopicSpecification(type);
				}
				else
				{
					// Attributes without a schema is the one combination that is refused.
					throw new InvalidOperationException("Attributes may not be supplied without schema.");
				}
			}
			else
			{
				// Subclass overrides run here, before the subclass constructor body, so NewSchema
				// and NewAttributes must not depend on subclass fields.
				InternalCreateNewSchema(schema);
				if (attributes == null)
				{
					Attributes = null;
					Level = TopicDetailsLevel.SCHEMA;
					TopicSpecification = new Client.Topics.Details.TopicSpecification(type);
				}
				else
				{
					InternalCreateNewAttributes(attributes);
					Level = TopicDetailsLevel.FULL;
					// The properties are read from the given attributes, not from the copy just
					// made.
					TopicSpecification = new Client.Topics.Details.TopicSpecification(type,
						new System.Collections.ObjectModel.ReadOnlyDictionary<string, string>(attributes.Properties));
				}
			}
		}

		/// <summary>
		/// Create a new builder from this topic details.
		/// </summary>
		///
		/// <returns>
		/// The new topic details builder.
		/// </returns>
		protected abstract ITopicDetailsBuilder NewBuilder();

		/// <summary>
		/// Create a new schema from the given schema.
		/// </summary>
		///
		/// <param name="schema">
		/// the schema to use in creating a schema instance.
		/// </param>
		///
		/// <returns>
		/// The new topic details schema.
		/// </returns>
		protected abstract ITopicDetailsSchema NewSchema(ITopicDetailsSchema schema);

		/// <summary>
		/// Create a new attributes from the given attributes.
		/// </summary>
		///
		/// <param name="attributes">
		/// The attributes to use in creating a new attributes instance.
		/// </param>
		///
		/// <returns>
		/// The new topic details attributes.
		/// </returns>
		protected abstract ITopicDetailsAttributes NewAttributes(ITopicDetailsAttributes attributes);

		/// <summary>
		/// Test for equality with another object.
		/// </summary>
		///
		/// <param name="obj">
		/// The object to test against.
		/// </param>
		///
		/// <returns>
		/// True if the objects are the same object.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}

			TopicDetails other = obj as TopicDetails;
			// Reference is left out, so two details with different references can still be equal,
			// matching the hash code.
			return other != null && other.Type == Type && other.Level == Level &&
				Object.Equals(Schema, other.Schema) && Object.Equals(Attributes, other.Attributes);
		}

		/// <summary>
		/// Create a hash code from the object attributes.
		/// </summary>
		///
		/// <returns>
		/// The hash code.
		/// </returns>
		public override int GetHashCode()
		{
			// Uses the same members as Equals, so equal details always give equal hash codes.
			return HashCode.Calculate<object>(HashCode.INITIAL_HASH, Type, Level, Schema, Attributes);
		}

		/// <summary>
		/// Display the object state as a string.
		/// </summary>
		///
		/// <returns>
		/// The object as a string.
		/// </returns>
		[System.ComponentModel.Localizable(false)]
		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();
			buffer.Append("Type=").Append(Type).Append(", Level=").Append(Level);
			if (Schema != null)
			{
				// Schema and attributes are shown only when present, so BASIC details print just
				// the type and level.
				buffer.Append(", Schema=[").Append(Schema).Append("]");
			}
			if (Attributes != null)
			{
				buffer.Append(", Attributes=[").Append(Attributes).Append("]");
			}
			return buffer.ToString();
		}

		/// <summary>
		/// Internal code to create a new schema.
		/// </summary>
		///
		/// <param name="schema">
		/// The given schema from which to makethis objects schema instance.
		/// </param>
		private void InternalCreateNewSchema(ITopicDetailsSchema schema)
		{
			Schema = NewSchema(schema);
		}

		/// <summary>
		/// Internal code to create a new attributes.
		/// </summary>
		///
		/// <param name="attributes">
		/// The attributes from which to make an instance of this objects attributes.
		/// </param>
		private void InternalCreateNewAttributes(ITopicDetailsAttributes attributes)
		{
			Attributes = NewAttributes(attributes);
		}

		/// <summary>
		/// Create a new instance of topic details with defaults.
		/// </summary>
		///
		/// <returns>
		/// The new topic details with default values.
		/// </returns>
		public IInternalTopicDetails DuplicateWithDefaults()
		{
			// The builder is seeded from this instance's attributes, so the result keeps the
			// current values; "defaults" applies only to fields the builder does not copy.
			return (IInternalTopicDetails) NewBuilder().Build();
		}

		/// <summary>
		/// The default none object.
		/// </summary>
		internal sealed class None : IInternalTopicDetails
		{
			/// <summary>
			/// An internal specification useful for internal operations, always null.
			/// </summary>
			public ITopicSpecification TopicSpecification
			{
				get
				{
					return null;
				}
			}

			/// <summary>
			/// Replicate the unique object reference.
			/// </summary>
			public int Reference
			{
				get
				{
					return 0;
				}
			}

			/// <summary>
			/// Specification level the null level.
			/// </summary>
			public TopicDetailsLevel Level
			{
				get
				{
					// The default value stands for no level, as none of BASIC, SCHEMA and FULL is 0;
					// callers comparing levels must allow for it.
					return default(TopicDetailsLevel);
				}
			}

			/// <summary>
			/// The unknown type.
			/// </summary>
			public TopicType Type
			{
				get
				{
					return TopicType.UNKNOWN;
				}
			}

			/// <summary>
			/// No schema.
			/// </summary>
			public ITopicDetailsSchema Schema
			{
				get
				{
					return null;
				}
			}

			/// <summary>
			/// No attributes.
			/// </summary>
			public ITopicDetailsAttributes Attributes
			{
				get
				{
					return null;
				}
			}

			/// <summary>
			/// An empty string.
			/// </summary>
			///
			/// <returns>
			/// an empty string.
			/// </returns>
			public override string ToString()
			{
				return string.Empty;
			}

			/// <summary>
			/// Return this never-changing object.
			/// </summary>
			///
			/// <returns>
			/// This object.
			/// </returns>
			public IInternalTopicDetails DuplicateWithDefaults()
			{
				// Stateless, so one shared instance can be returned.
				return this;
			}
		}
	}
}
