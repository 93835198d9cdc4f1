using System.Collections.Generic;

namespace EvteNex.ClientInterface.Collections
{
	/// <summary>
	/// A map that allows lookup by associated types in either direction: each left value maps to one right value
	/// and each right value to one left value.
	/// </summary>
	/// <typeparam name="TLeft">The left type.</typeparam>
	/// <typeparam name="TRight">The right type.</typeparam>
	internal interface IBiMap<TLeft, TRight> : IEnumerable<BidirectionalPair<TLeft, TRight>>
	{
		/// <summary>
		/// Gets the number of pairs in the mapping.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Determines whether the mapping contains a specified left key.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns><c>true</c> if the mapping contains the specified key, otherwise <c>false</c>.</returns>
		bool ContainsLeft(TLeft left);

		/// <summary>
		/// Determines whether the mapping contains a specified right key.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns><c>true</c> if the mapping contains the specified key, otherwise <c>false</c>.</returns>
		bool ContainsRight(TRight right);

		/// <summary>
		/// Gets the associated left element.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns>The corresponding left element.</returns>
		/// <exception cref="KeyNotFoundException">If <paramref name="right"/> does not exist.</exception>
		TLeft GetLeft(TRight right);

		/// <summary>
		/// Gets the associated right element.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns>The corresponding right element.</returns>
		/// <exception cref="KeyNotFoundException">If <paramref name="left"/> does not exist.</exception>
		TRight GetRight(TLeft left);

		/// <summary>
		/// Tries to get the corresponding left value.
		/// </summary>
		/// <param name="right">The right value.</param>
		/// <param name="result">The corresponding left value.</param>
		/// <returns><c>true</c> if the right value exists in the mapping, otherwise <c>false</c></returns>
		bool TryGetLeft(TRight right, out TLeft result);

		/// <summary>
		/// Tries to get the corresponding right value.
		/// </summary>
		/// <param name="left">The left value.</param>
		/// <param name="result">The corresponding right value.</param>
		/// <returns><c>true</c> if the left value exists in the mapping, otherwise <c>false</c></returns>
		bool TryGetRight(TLeft left, out TRight result);

		/// <summary>
		/// Add a new pair to the mapping.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <param name="right">The right key.</param>
		void Add(TLeft left, TRight right);

		/// <summary>
		/// Removes a pair from the mapping.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns>Returns <c>true</c> if <paramref name="left"/> existed in the mapping, otherwise returns <c>false</c>.</returns>
		bool RemoveLeft(TLeft left);

		/// <summary>
		/// Removes a pair from the mapping.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns>Returns <c>true</c> if <paramref name="right"/> existed in the mapping, otherwise returns <c>false</c>.</returns>
		bool RemoveRight(TRight right);

		/// <summary>
		/// Removes all pairs from the mapping.
		/// </summary>
		void Clear();
	}

	/// <summary>
	/// The untyped view of an <see cref="IBiMap{TLeft, TRight}"/>.
	/// </summary>
	internal interface IBiMap
	{
		/// <summary>
		/// Gets whether the mapping can be changed.
		/// </summary>
		bool IsReadOnly { get; }

		/// <summary>
		/// Determines whether the mapping contains a specified left key.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns><c>true</c> if the mapping contains the specified key, otherwise <c>false</c>.</returns>
		bool ContainsLeft(object left);

		/// <summary>
		/// Determines whether the mapping contains a specified right key.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns><c>true</c> if the mapping contains the specified key, otherwise <c>false</c>.</returns>
		bool ContainsRight(object right);

		/// <summary>
		/// Add a new pair to the mapping.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <param name="right">The right key.</param>
		void Add(object left, object right);

		/// <summary>
		/// Removes a pair from the mapping.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns>Returns <c>true</c> if <paramref name="left"/> existed in the mapping, otherwise returns <c>false</c>.</returns>
		bool RemoveLeft(object left);

		/// <summary>
		/// Removes a pair from the mapping.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns>Returns <c>true</c> if <paramref name="right"/> existed in the mapping, otherwise returns <c>false</c>.</returns>
		bool RemoveRight(object right);

		/// <summary>
		/// Gets the associated left element.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns>The corresponding left element.</returns>
		object GetLeft(object right);

		/// <summary>
		/// Gets the associated right element.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns>The corresponding right element.</returns>
		object GetRight(object left);

		/// <summary>
		/// Tries to get the corresponding left value.
		/// </summary>
		/// <param name="right">The right value.</param>
		/// <param name="result">The corresponding left value.</param>
		/// <returns><c>true</c> if the right value exists in the mapping, otherwise <c>false</c></returns>
		bool TryGetLeft(object right, out object result);

		/// <summary>
		/// Tries to get the corresponding right value.
		/// </summary>
		/// <param name="left">The left value.</param>
		/// <param name="result">The corresponding right value.</param>
		/// <returns><c>true</c> if the left value exists in the mapping, otherwise <c>false</c></returns>
		bool TryGetRight(object left, out object result);
	}
}
