using System;

using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// Builder for a slave topic.
	/// </summary>
	///
	/// <since>4.5</since>
	internal class SlaveTopicDetailsBuilder : TopicDetailsBuilder<ISlaveTopicDetailsBuilder, ISlaveTopicDetails>, ISlaveTopicDetailsBuilder
	{
		/// <summary>
		/// The name of the master topic.
		/// </summary>
		///
		/// <returns>
		/// The name of the master topic.
		/// </returns>
		public string MasterTopic
		{
			get;
			private set;
		}

		/// <summary>
		/// Construct builder from the topic details attributes.
		/// </summary>
		///
		/// <param name="attributes">
		/// The given attributes.
		/// </param>
		public SlaveTopicDetailsBuilder(ITopicDetailsAttributes attributes) : base (attributes)
		{
			// A null source leaves MasterTopic null until SetMasterTopic is called.
			if (attributes != null)
			{
				if (attributes is ISlaveTopicDetailsAttributes)
				{
					ISlaveTopicDetailsAttributes slaveAttributes = (ISlaveTopicDetailsAttributes) attributes;
					MasterTopic = slaveAttributes.MasterTopic;
				}
			}
		}

		/// <summary>
		/// Construct empty builder.
		/// </summary>
		public SlaveTopicDetailsBuilder()
		{
		}

		/// <summary>
		/// Set this object as a slave topic builder.
		/// </summary>
		///
		/// <returns>
		/// This object.
		/// </returns>
		protected override ISlaveTopicDetailsBuilder ThisBuilder()
		{
			return this;
		}

		/// <summary>
		/// Sets the master topic name (mandatory).
		/// </summary>
		///
		/// <param name="masterTopic">
		/// The name of the master topic.
		/// </param>
		///
		/// <returns>
		/// this builder.
		/// </returns>
		public ISlaveTopicDetailsBuilder SetMasterTopic(string masterTopic)
		{
			if (string.IsNullOrEmpty(masterTopic))
			{
				// Empty strings are rejected as well, even though the message mentions only null.
				throw new ArgumentException("Null master topic.");
			}
			MasterTopic = masterTopic;
			return this;
		}

		/// <summary>
		/// Create a new slave topic details instance from this builders supplied details.
		/// </summary>
		///
		/// <returns>
		/// The new slave topic details.
		/// </returns>
		public override ISlaveTopicDetails Build()
		{
			// The builder is its own attributes. The cast needs this class to implement
			// ISlaveTopicDetailsAttributes; otherwise it throws InvalidCastException.
			// SlaveTopicDetailsAttributes then requires a non-empty master topic, so Build throws
			// if SetMasterTopic was never called.
			return new SlaveTopicDetails(SlaveTopicDetails.SCHEMA, (ISlaveTopicDetailsAttributes) this);
		}
	}
}
