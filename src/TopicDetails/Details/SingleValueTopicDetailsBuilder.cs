using System;

using EvteNex.ClientInterface.Client.Content.Metadata;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// A builder for a single value topic.
	/// </summary>
	///
	/// <since>4.3</since>
	internal class SingleValueTopicDetailsBuilder : TopicDetailsBuilder<ISingleValueTopicDetailsBuilder, ISingleValueTopicDetails>, ISingleValueTopicDetailsBuilder
	{
		/// <summary>
		/// The field mand%atory meta data.
		/// </summary>
		private IMField theMetadata;

		/// <summary>
		/// Construct the builder.
		/// </summary>
		public SingleValueTopicDetailsBuilder()
		{
			// Starts from the shared default metadata so that Build works even if Metadata is
			// never called.
			theMetadata = SingleValueTopicDetails.SingleValueSchemaImpl.DEFAULT_METADATA;
		}

		/// <summary>
		/// Construct the builder using the given schema and meta data.
		/// </summary>
		///
		/// <param name="schema">
		/// The complete schema.
		/// </param>
		/// <param name="attributes">
		/// The details attributes.
		/// </param>
		public SingleValueTopicDetailsBuilder(SingleValueTopicDetails.SingleValueSchemaImpl schema, ISingleValueTopicDetailsAttributes attributes) : base(attributes)
		{
			// The schema's metadata object is shared rather than copied; attributes are copied by
			// the base constructor.
			theMetadata = schema.MetaData;
		}

		/// <summary>
		/// Return this object as a builder.
		/// </summary>
		///
		/// <returns>
		/// This object.
		/// </returns>
		protected override ISingleValueTopicDetailsBuilder ThisBuilder()
		{
			return this;
		}

		/// <summary>
		/// Build this builder and return the details.
		/// </summary>
		///
		/// <returns>
		/// The constructed single value topic details.
		/// </returns>
		public override ISingleValueTopicDetails Build()
		{
			// The builder itself is passed as the attributes, and SingleValueTopicDetails copies
			// it through NewAttributes, so later changes to the builder do not change the built
			// details.
			return new SingleValueTopicDetails(new SingleValueTopicDetails.SingleValueSchemaImpl(theMetadata), this);
		}

		/// <summary>
		/// Set the mand%atory field meta data.
		/// </summary>
		///
		/// <param name="metadata">
		/// the meta data for the field.
		/// </param>
		///
		/// <returns>
		/// The builder.
		/// </returns>
		public ISingleValueTopicDetailsBuilder Metadata(IMField metadata)
		{
			// Null is rejected here so that Build never makes a schema without metadata.
			if (metadata ==  null)
			{
				throw new ArgumentNullException("metadata");
			}
			theMetadata = metadata;
			return (ISingleValueTopicDetailsBuilder) this;
		}

		/// <summary>
		/// Reset the builder back to its default values.
		/// </summary>
		///
		/// <returns>
		/// the builder.
		/// </returns>
		public override ISingleValueTopicDetailsBuilder Reset()
		{
			// The base reset runs first to clear reference, tidy flag and properties before the
			// metadata is restored.
			base.Reset();
			theMetadata = SingleValueTopicDetails.SingleValueSchemaImpl.DEFAULT_METADATA;
			return ThisBuilder();

		}
	}
}
