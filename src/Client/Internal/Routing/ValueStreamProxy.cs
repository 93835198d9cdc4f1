using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using System;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features;
using NLog;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
	/// <summary>
	/// Stream proxy for handling a value stream on a topic
	/// </summary>
	internal abstract class ValueStreamProxy : StreamProxy
	{
		/// <summary>
		/// Gets the type of the value.
		/// </summary>
		/// <value>The type of the value.</value>
		public Type ValueType { get; }

		/// <summary>
		/// Value update
		/// </summary>
		public abstract void OnValue(string topicPath,
			ITopicSpecification topicSpecification,
			object oldValue,
			object newValue);

		/// <summary>
		/// Delta value update
		/// </summary>
		public abstract void OnDelta(
			string topicPath,
			ITopicSpecification topicSpecification,
			IBinaryDelta delta,
			object oldValue,
			object newValue);

		/// <summary>
		/// ValueType records TValue, so callers holding the non-generic base can pass object values
		/// without knowing TValue.
		/// </summary>
		protected ValueStreamProxy(Type valueType)
		{
			this.ValueType = valueType;
		}
	}

	/// <summary>
	/// Stream proxy for handling a generic stream on a topic
	/// </summary>
	/// <typeparam name="TValue">The type of values expected by the stream</typeparam>
	internal class ValueStreamProxy<TValue> : ValueStreamProxy
	{
		/// <summary>
		/// The target proxy stream
		/// </summary>
		private readonly IValueStream<TValue> stream;

		/// <inheritdoc/>
		public override Callbacks.IStream TargetStream => this.stream;

		/// <summary>
		/// Gets the value stream.
		/// </summary>
		/// <value>The value stream.</value>
		public IValueStream<TValue> ValueStream => this.stream;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stream">The target proxy stream.</param>
		public ValueStreamProxy(IValueStream<TValue> stream) : base(typeof(TValue))
		{
			this.stream = stream;
		}

		/// <summary>
		/// Called when a subscription has completed
		/// </summary>
		/// <param name="topicPath">The topic path.</param>
		/// <param name="specification">The topic specification.</param>
		public override void OnSubscription(string topicPath, ITopicSpecification specification)
		{
			// AssertNotClosed runs outside the try, so its failure reaches the caller; non-fatal
			// exceptions from the user stream are logged and not rethrown.
			AssertNotClosed();
			try
			{
				this.stream.OnSubscription(topicPath, specification);
			}
			catch (Exception anything) when (!anything.IsFatal())
			{
				LogStreamException(anything);
			}
		}

		/// <summary>
		/// Called when an unsubscription from a topic has been detected
		/// </summary>
		/// <param name="topicPath">The topic path.</param>
		/// <param name="topicSpecification">The specification.</param>
		/// <param name="reason">The reason for the unsubscription.</param>
		public override void OnUnsubscription(
			string topicPath,
			ITopicSpecification topicSpecification,
			TopicUnsubscribeReason reason)
		{
			AssertNotClosed();
			try
			{
				this.stream.OnUnsubscription(topicPath, topicSpecification, reason);
			}
			catch (Exception anything) when (!anything.IsFatal())
			{
				LogStreamException(anything);
			}
		}

		public void OnValue(string topicPath, ITopicSpecification topicSpecification, TValue oldValue, TValue newValue)
		{
			AssertNotClosed();
			try
			{
				this.stream.OnValue(topicPath, topicSpecification, oldValue, newValue);
			}
			catch (Exception anything) when (!anything.IsFatal())
			{
				LogStreamException(anything);
			}
		}

		public void OnDelta(
			string topicPath,
			ITopicSpecification topicSpecification,
			IBinaryDelta delta,
			TValue oldValue,
			TValue newValue)
		{
			// The delta is dropped; the value stream receives only the complete old and new
			// values.
			OnValue(topicPath, topicSpecification, oldValue, newValue);
		}

		public override void OnValue(string topicPath,
			ITopicSpecification topicSpecification,
			object oldValue,
			object newValue)
		{
			// Casts run before the guarded call: a value not of TValue throws
			// InvalidCastException, and null unboxed to a value-type TValue throws
			// NullReferenceException.
			OnValue(topicPath, topicSpecification, (TValue)oldValue, (TValue)newValue);
		}

		public override void OnDelta(
			string topicPath,
			ITopicSpecification topicSpecification,
			IBinaryDelta delta,
			object oldValue,
			object newValue)
		{
			OnDelta(topicPath, topicSpecification, delta, (TValue)oldValue, (TValue)newValue);
		}

		public override string ToString()
		{
			return string.Format("ValueStream[{0}]", stream);
		}

		/// <inheritdoc/>
		public override ISubscriberStream GetStream()
		{
			return this.stream;
		}

		/// <summary>
		/// Public access to the base class closed check.
		/// </summary>
		public void AssertStreamIsNotClosed()
		{
			this.AssertNotClosed();
		}
	}
}
