/*
 * Immutable send options that pair a priority with an ordered, read-only list of header strings,
 * built either from a builder or directly from values; two instances are equal only when the
 * priority matches and the headers match in the same order.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Utils;
using EvteNex.ClientInterface.Client.Types;
using SendOptionsPriority = EvteNex.ClientInterface.Client.SendOptionsPriority;

namespace EvteNex.ClientInterface.CommandServices.Types
{
	[Obsolete("INTERNAL: Will be removed in a future release.")]
	internal class SendOptions : ITopicSendOptions
	{
		public SendOptionsPriority Priority { get; private set; }

		public ReadOnlyCollection<string> HeadersList { get; private set; }

		public SendOptions(SendOptionsBuilder builder)
		{
			Priority = builder.Priority;
			// ReadOnlyCollection wraps the list it is given without copying it, and a null list
			// throws ArgumentNullException.
			HeadersList = new ReadOnlyCollection<string>(builder.HeadersList);
		}

		public SendOptions(SendOptionsPriority priority, IList<string> headers)
		{
			Priority = priority;
			HeadersList = new ReadOnlyCollection<string>(headers);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(Priority.GetHashCode(), HashCode.GetValueHashCode(HeadersList));
		}

		protected bool Equals(SendOptions other)
		{
			// Header comparison is order-sensitive, so [a, b] and [b, a] are not equal.
			return Equals(Priority, other.Priority) && HeadersList.SequenceEqual(other.HeadersList);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// The exact type check means an instance of a derived type never equals a SendOptions.
			return obj.GetType() == typeof(SendOptions) && Equals((SendOptions)obj);
		}

		public override string ToString()
		{
			return new StringBuilder().AppendFormat("Headers={0}, Priority={1}",
				HeadersList.ToArray().ToElementString(), Priority).ToString();
		}
	}
}
