using System;
using System.Collections.Generic;
using System.Text;

using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// The base implmentation to describe the attributes of a topic details.
	/// </summary>
	///
	/// <since>4.3</since>
	internal abstract class TopicDetailsAttributes : ITopicDetailsAttributes
	{
		/// <summary>
		/// Low level common topic attributes.
		/// </summary>
		private readonly BaseAttributes theBaseAttributes;

		/// <summary>
		/// Describes the reference notification policy.
		/// </summary>
		public string Reference
		{
			get
			{
				return theBaseAttributes.Reference;
			}
		}

		/// <summary>
		/// Describes the tidy policy on unsubcribe.
		/// </summary>
		public bool TidiesOnUnsubscribe
		{
			get
			{
				return theBaseAttributes.TidiesOnUnsubscribe;
			}
		}

		/// <summary>
		/// describes a map of topic properties which generally control a variety of server policies effecting the topic, subscribers to, etc.
		/// </summary>
		public IDictionary<string, string> Properties
		{
			get
			{
				// A new string map is built from the properties on every read.
				return theBaseAttributes.Properties.AsStringMap();
			}
		}

		/// <summary>
		/// describes a map of topic properties which generally control a variety of server policies effecting the topic, subscribers to, etc.
		/// </summary>
		public TopicProperties TopicProperties
		{
			get
			{
				return theBaseAttributes.Properties;
			}
		}

		/// <summary>
		/// Construct from the given attributes, copy constructor.
		/// </summary>
		///
		/// <param name="origin">
		/// The attributes from which to create new instance.
		/// </param>
		protected TopicDetailsAttributes(ITopicDetailsAttributes origin)
		{
			// Copy constructor: the origin's properties are rebuilt into a new TopicProperties, so
			// later changes to the origin do not reach this object. A null origin throws
			// NullReferenceException.
			theBaseAttributes = new BaseAttributes(origin.TidiesOnUnsubscribe, origin.Reference, new TopicPropertiesBuilder(origin.Properties).Build());
		}

		/// <summary>
		/// Construct from low level common topic attributes.
		/// </summary>
		///
		/// <param name="baseAttributes">
		/// The low level common topic attributes.
		/// </param>
		protected TopicDetailsAttributes(BaseAttributes baseAttributes)
		{
			// The given base attributes are held by reference, not copied.
			theBaseAttributes = baseAttributes;
		}

		/// <summary>
		/// Test for equality with another object.
		/// </summary>
		///
		/// <param name="obj">
		/// The other object against which to test.
		/// </param>
		///
		/// <returns>
		/// True if objects are the same.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}

			TopicDetailsAttributes other = obj as TopicDetailsAttributes;
			// Equality rests only on the base attributes; subclasses that add fields must override
			// this.
			return other != null && Object.Equals(theBaseAttributes, other.theBaseAttributes);
		}

		/// <summary>
		/// Gets the hash code of the object.
		/// </summary>
		///
		/// <returns>
		/// The hash code.
		/// </returns>
		public override int GetHashCode()
		{
			return HashCode.Calculate(HashCode.INITIAL_HASH, theBaseAttributes);
		}

		/// <summary>
		/// Display the object as a string.
		/// </summary>
		///
		/// <returns>
		/// The string representation of the object.
		/// </returns>
		public override string ToString()
		{
			// The subclass text is appended after the base attributes text.
			StringBuilder sb = new StringBuilder(theBaseAttributes.ToString());
			AppendToString(sb);
			return sb.ToString();
		}

		/// <summary>
		/// Append subtype members to the string.
		/// </summary>
		///
		/// <param name="sb">
		/// The string.
		/// </param>
		protected virtual void AppendToString(StringBuilder sb)
		{
		}
	}
}
