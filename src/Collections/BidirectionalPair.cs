using System;

namespace EvteNex.ClientInterface.Collections
{
	/// <summary>
	/// A left/right pair; left must not be null, while right may be null here, though BiMap.Add
	/// rejects a null right.
	/// </summary>
	internal struct BidirectionalPair<TLeft, TRight>
	{
		/// <summary>
		/// Gets the left element.
		/// </summary>
		public TLeft Left { get; }

		/// <summary>
		/// Gets the right element.
		/// </summary>
		public TRight Right { get; }

		/// <summary>
		/// Create a new pair.
		/// </summary>
		/// <param name="left">The left element.</param>
		/// <param name="right">The right element.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="left"/> is <c>null</c>.</exception>
		public BidirectionalPair(TLeft left, TRight right)
		{
			if (left == null)
			{
				throw new ArgumentNullException(nameof(left));
			}

			Left = left;
			Right = right;
		}
	}
}
