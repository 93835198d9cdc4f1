using System;
using System.Text;

using EvteNex.ClientInterface.Client.Content.Metadata;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// The implementation to contain the attribute details for a slave topic.
	/// </summary>
	///
	/// <since>4.5</since>
	internal class SlaveTopicDetailsAttributes : TopicDetailsAttributes, ISlaveTopicDetailsAttributes
	{
		/// <summary>
		/// The name of the master topic.
		/// </summary>
		public string MasterTopic
		{
			get;
			private set;
		}

		/// <summary>
		/// Construct attribute details from given attributes.
		/// </summary>
		///
		/// <param name="from">
		/// The topic details attributes.
		/// </param>
		public SlaveTopicDetailsAttributes(ITopicDetailsAttributes from) : base(from)
		{
			// When the source is not slave attributes, such as a plain base copy, MasterTopic
			// stays null and nothing is checked.
			if (from is ISlaveTopicDetailsAttributes)
			{
				ISlaveTopicDetailsAttributes attributes = (ISlaveTopicDetailsAttributes) from;
				if (string.IsNullOrEmpty(attributes.MasterTopic))
				{
					// The check runs only on the copy path; the BaseAttributes constructor accepts
					// any master topic, including null.
					throw new InvalidOperationException("Master topic must be supplied for a slave topic.");
				}
				MasterTopic = attributes.MasterTopic;
			}
		}

		/// <summary>
		/// Construct new instance from the low level topic attributes.
		/// </summary>
		///
		/// <param name="baseAttributes">
		/// The common base attributes.
		/// </param>
		/// <param name="masterTopic">
		/// The name of the master topic.
		/// </param>
		public SlaveTopicDetailsAttributes(BaseAttributes baseAttributes, string masterTopic) : base(baseAttributes)
		{
			MasterTopic = masterTopic;
		}

		/// <summary>
		/// Test for equality with another object.
		/// </summary>
		///
		/// <param name="obj">
		/// The reference to other object.
		/// </param>
		///
		/// <returns>
		/// True if the objects are same.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			SlaveTopicDetailsAttributes other = obj as SlaveTopicDetailsAttributes;
			// Both the base attributes and MasterTopic are compared.
			return other != null && base.Equals(other) && MasterTopic == other.MasterTopic;
		}

		/// <summary>
		/// Create the hash code of the object.
		/// </summary>
		///
		/// <returns>
		/// The hash code.
		/// </returns>
		public override int GetHashCode()
		{
			// The hash mixes the parent type of the runtime type with MasterTopic.
			return HashCode.Calculate<object>(HashCode.INITIAL_HASH, base.GetType().BaseType, MasterTopic);
		}

		/// <summary>
		/// Append to string buffer the base string.
		/// </summary>
		///
		/// <param name="sb">
		/// The string buffer.
		/// </param>
		[System.ComponentModel.Localizable(false)]
		protected override void AppendToString(StringBuilder sb)
		{
			// Runs after the base attributes text, so the master topic appears at the end of the
			// string.
			sb.AppendFormat(", Master Topic: {0}", MasterTopic);
		}
	}
}
