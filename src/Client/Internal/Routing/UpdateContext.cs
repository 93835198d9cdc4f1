using EvteNex.ClientInterface.Client.Types;
using System;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
	/// <summary>
	/// Implementation of IUpdateContext
	/// </summary>
	internal class UpdateContext : IUpdateContext
	{
		/// <summary>
		/// Returns the constant IUpdateContext for a value update
		/// </summary>
		public static readonly IUpdateContext VALUE = new UpdateContext(TopicUpdateType.SNAPSHOT);

		/// <summary>
		/// Returns the constant IUpdateContext for a delta update
		/// </summary>
		public static readonly IUpdateContext DELTA = new UpdateContext(TopicUpdateType.DELTA);

		/// <summary>
		/// Gets the update type
		/// </summary>
		/// <value>The update type.</value>
		public TopicUpdateType UpdateType { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="updateType">Type of the update.</param>
		public UpdateContext(TopicUpdateType updateType)
		{
			this.UpdateType = updateType;
		}

		/// <summary>
		/// Get the hash code of this object.
		/// </summary>
		/// <returns>The computed hash code.</returns>
		public override int GetHashCode()
		{
			// Hashes UpdateType alone, matching Equals, which compares only UpdateType.
			return HashCode.Combine(UpdateType.GetHashCode());
		}

		/// <summary>
		/// Tests whether the specified object is the same as this object.
		/// </summary>
		/// <param name="obj">The object to test.</param>
		/// <returns><code>true</code> if the values are the same; false otherwise.</returns>
		public override bool Equals(object obj)
		{
			// Equality depends only on the update type, so a new
			// UpdateContext(TopicUpdateType.DELTA) equals DELTA.
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// The exact type check means a subclass instance never equals a base instance, even
			// with the same update type.
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}

			UpdateContext other = obj as UpdateContext;
			return other != null && this.UpdateType.Equals(other.UpdateType);
		}

		/// <summary>
		/// Returns a string representation of this object.
		/// </summary>
		/// <returns>The string representation of this <c>IUpdateContext</c>.</returns>
		public override string ToString()
		{
			return string.Format("Update context, update type: {0}", UpdateType);
		}
	}
}
