using System;
using System.Collections.Generic;

using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// The base implmentation to build the attributes of a topic details.
	/// </summary>
	///
	/// <since>4.3</since>
	internal abstract class TopicDetailsBuilder<TB, TD> : ITopicDetailsBuilder<TB, TD>, ITopicDetailsBuilder
		where TB : ITopicDetailsBuilder<TB, TD>, ITopicDetailsBuilder<TD>
		where TD : ITopicDetails
	{
		/// <summary>
		/// Describes the reference notification policy.
		/// </summary>
		public string Reference
		{
			get;
			private set;
		}

		/// <summary>
		/// Describes the tidy policy on unsubcribe.
		/// </summary>
		public bool TidiesOnUnsubscribe
		{
			get;
			private set;
		}

		/// <summary>
		/// Describes a map of topic properties which generally control a variety of server policies effecting the topic, subscribers to, etc.
		/// </summary>
		public IDictionary<string, string> Properties
		{
			get
			{
				// Each read builds a new snapshot, so the returned map does not follow later
				// SetProperty calls.
				return thePropertiesBuilder.Build().AsStringMap();
			}
		}

		private TopicPropertiesBuilder thePropertiesBuilder;

		/// <summary>
		/// Construct new instance with empty details.
		/// </summary>
		protected TopicDetailsBuilder() : this((ITopicDetailsAttributes) null)
		{
		}

		/// <summary>
		/// Construct new instance from copy of given details.
		/// </summary>
		///
		/// <param name="attributes">
		/// The details attributes from which to build this new object, null for nothing.
		/// </param>
		protected TopicDetailsBuilder(ITopicDetailsAttributes attributes)
		{
			if (attributes != null)
			{
				Reference = attributes.Reference;
				TidiesOnUnsubscribe = attributes.TidiesOnUnsubscribe;
				// Properties are copied into a new builder, so changes made here do not reach the
				// source attributes.
				thePropertiesBuilder = new TopicPropertiesBuilder(attributes.Properties);
				
			}
			else
			{
				// An empty reference means no reference was set; SetReference cannot restore this
				// value because it rejects empty strings.
				Reference = "";
				thePropertiesBuilder = new TopicPropertiesBuilder();
			}
		}

		/// <summary>
		/// Returns a new instance of the topic details.
		/// </summary>
		///
		/// <returns>
		/// new instance of the topic details.
		/// </returns>
		object ITopicDetailsBuilder.Build()
		{
			return Build();
		}

		/// <summary>
		/// Affirm the subclass returns itself.
		/// </summary>
		///
		/// <returns>
		/// the subclass instance.
		/// </returns>
		protected abstract TB ThisBuilder();

		/// <summary>
		/// Returns a new instance of the topic details.
		/// </summary>
		///
		/// <returns>
		/// new instance of the topic details.
		/// </returns>
		public abstract TD Build();

		/// <summary>
		/// Sets the notification policy for changes to the topic details reference.
		/// </summary>
		///
		/// <param name="reference">
		/// The default reference value for a topic.
		/// </param>
		///
		/// <returns>
		/// this builder.
		/// </returns>
		public TB SetReference(string reference)
		{
			// Rejects both null and empty; only the constructor or Reset sets the empty default.
			if (string.IsNullOrEmpty(reference))
			{
				throw new ArgumentException("Null or empty reference.");
			}
			Reference = reference;
			return ThisBuilder();
		}

		/// <summary>
		/// Sets the tidy on unsubscribe policy.
		/// </summary>
		///
		/// <param name="tidy">
		/// True to tidy the topic if no subscribers are subscribed.
		/// </param>
		///
		/// <returns>
		/// this builder.
		/// </returns>
		public TB SetTidyOnUnsubscribe(bool tidy)
		{
			TidiesOnUnsubscribe = tidy;
			return ThisBuilder();
		}

		/// <summary>
		/// Allows a custom policy to be defined for a topic.
		/// </summary>
		///
		/// <param name="key">
		/// The name of the policy.
		/// </param>
		/// <param name="value">
		/// The value for the policy.
		/// </param>
		///
		/// <returns>
		/// this builder.
		/// </returns>
		public TB SetProperty(string key, string value)
		{
			// Any key or value checks are left to TopicPropertiesBuilder; a repeated key follows
			// its rules.
			thePropertiesBuilder.SetProperty(key, value);
			return ThisBuilder();
		}

		/// <summary>
		/// Reset the builder to never have been built.
		/// </summary>
		///
		/// <returns>
		/// this builder reset.
		/// </returns>
		public virtual TB Reset()
		{
			Reference = "";
			TidiesOnUnsubscribe = false;
			// A new properties builder is made rather than cleared, so maps already returned by
			// Properties are not affected.
			thePropertiesBuilder = new TopicPropertiesBuilder();
			return ThisBuilder();
		}

		/// <summary>
		/// Sets the notification policy for changes to the topic details reference.
		/// </summary>
		///
		/// <param name="reference">
		/// The default reference value for a topic.
		/// </param>
		///
		/// <returns>
		/// this builder.
		/// </returns>
		ITopicDetailsBuilder<TD> ITopicDetailsBuilder<TD>.SetReference(string reference)
		{
			// The explicit interface versions forward to the typed methods so that subclass
			// behaviour applies on both paths.
			return SetReference(reference);
		}

		/// <summary>
		/// Sets the tidy on unsubscribe policy.
		/// </summary>
		///
		/// <param name="tidy">
		/// True to tidy the topic if no subscribers are subscribed.
		/// </param>
		///
		/// <returns>
		/// this builder.
		/// </returns>
		ITopicDetailsBuilder<TD> ITopicDetailsBuilder<TD>.SetTidyOnUnsubscribe(bool tidy)
		{
			return SetTidyOnUnsubscribe(tidy);
		}

		/// <summary>
		/// Allows a custom policy to be defined for a topic.
		/// </summary>
		///
		/// <param name="key">
		/// The name of the policy.
		/// </param>
		/// <param name="value">
		/// The value for the policy.
		/// </param>
		///
		/// <returns>
		/// this builder.
		/// </returns>
		ITopicDetailsBuilder<TD> ITopicDetailsBuilder<TD>.SetProperty(string key, string value)
		{
			return SetProperty(key, value);
		}

		/// <summary>
		/// Reset the builder to never have been built.
		/// </summary>
		///
		/// <returns>
		/// this builder reset.
		/// </returns>
		ITopicDetailsBuilder<TD> ITopicDetailsBuilder<TD>.Reset()
		{
			return Reset();
		}
	}
}
