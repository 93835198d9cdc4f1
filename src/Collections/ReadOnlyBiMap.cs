using System;
using System.Collections;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Collections
{
	/// <summary>
	/// A read-only map that allows lookup by associated types in either direction.
	/// </summary>
	/// <typeparam name="TLeft">The left type.</typeparam>
	/// <typeparam name="TRight">The right type.</typeparam>
	internal sealed class ReadOnlyBiMap<TLeft, TRight> : IBiMap<TLeft, TRight>, ICollection<BidirectionalPair<TLeft, TRight>>, IBiMap, ICollection
	{
		/// <summary>
		/// The wrapped map is built from the given pairs and never exposed, so after construction
		/// its content cannot change.
		/// </summary>
		private readonly BiMap<TLeft, TRight> bimap;

		public int Count => bimap.Count;

		/// <summary>
		/// Duplicate left or right values in the input throw while the inner map is built.
		/// </summary>
		public ReadOnlyBiMap(IEnumerable<BidirectionalPair<TLeft, TRight>> enumerable)
		{
			bimap = new BiMap<TLeft, TRight>(enumerable);
		}

		/// <summary>
		/// Determines whether the mapping contains a specified left key.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns><c>true</c> if the right contains the specified key, otherwise <c>false</c>.</returns>
		public bool ContainsLeft(TLeft left)
		{
			return bimap.ContainsLeft(left);
		}

		/// <summary>
		/// Determines whether the mapping contains a specified right key.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns><c>true</c> if the right contains the specified key, otherwise <c>false</c>.</returns>
		public bool ContainsRight(TRight right)
		{
			return bimap.ContainsRight(right);
		}

		/// <summary>
		/// Gets the associated left element.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns>The corresponding left element.</returns>
		/// <exception cref="KeyNotFoundException">If <paramref name="right"/> does not exist.</exception>
		public TLeft GetLeft(TRight right)
		{
			return bimap.GetLeft(right);
		}

		/// <summary>
		/// Gets the associated right element.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns>The corresponding right element.</returns>
		/// <exception cref="KeyNotFoundException">If <paramref name="left"/> does not exist.</exception>
		public TRight GetRight(TLeft left)
		{
			return bimap.GetRight(left);
		}

		/// <summary>
		/// Tries to get the corresponding left value.
		/// </summary>
		/// <param name="right">The right value.</param>
		/// <param name="result">The corresponding left value.</param>
		/// <returns><c>true</c> if the right value exists in the mapping, otherwise <c>false</c></returns>
		public bool TryGetLeft(TRight right, out TLeft result)
		{
			return bimap.TryGetLeft(right, out result);
		}

		/// <summary>
		/// Tries to get the corresponding right value.
		/// </summary>
		/// <param name="left">The left value.</param>
		/// <param name="result">The corresponding right value.</param>
		/// <returns><c>true</c> if the left value exists in the mapping, otherwise <c>false</c></returns>
		public bool TryGetRight(TLeft left, out TRight result)
		{
			return bimap.TryGetRight(left, out result);
		}

		/// <summary>
		/// Every mutating member throws NotSupportedException; reads forward to the inner map.
		/// </summary>
		public void Add(TLeft left, TRight right)
		{
			throw new NotSupportedException();
		}

		public bool RemoveLeft(TLeft left)
		{
			throw new NotSupportedException();
		}

		public bool RemoveRight(TRight right)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public IEnumerator<BidirectionalPair<TLeft, TRight>> GetEnumerator()
		{
			return bimap.GetEnumerator();
		}

		bool IBiMap.IsReadOnly => true;

		bool IBiMap.ContainsLeft(object left)
		{
			return bimap.ContainsLeft((TLeft)left);
		}

		bool IBiMap.ContainsRight(object right)
		{
			return bimap.ContainsRight((TRight)right);
		}

		void IBiMap.Add(object left, object right)
		{
			throw new NotSupportedException();
		}

		bool IBiMap.RemoveLeft(object left)
		{
			throw new NotSupportedException();
		}

		bool IBiMap.RemoveRight(object right)
		{
			throw new NotSupportedException();
		}

		object IBiMap.GetLeft(object right)
		{
			return bimap.GetLeft((TRight)right);
		}

		object IBiMap.GetRight(object left)
		{
			return bimap.GetRight((TLeft)left);
		}

		bool IBiMap.TryGetLeft(object right, out object result)
		{
			TLeft left;
			var found = bimap.TryGetLeft((TRight)right, out left);
			result = left;
			return found;
		}

		bool IBiMap.TryGetRight(object left, out object result)
		{
			TRight right;
			var found = bimap.TryGetRight((TLeft)left, out right);
			result = right;
			return found;
		}

		bool ICollection.IsSynchronized { get { return false; } }
		/// <summary>
		/// Shares the inner map's lock object, so locking on either instance uses the same object.
		/// </summary>
		object ICollection.SyncRoot { get { return ((ICollection)bimap).SyncRoot; } }

		/// <summary>
		/// Same array rules as BiMap: the pair type or an object array, one dimension only.
		/// </summary>
		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)bimap).CopyTo(array, index);
		}

		bool ICollection<BidirectionalPair<TLeft, TRight>>.IsReadOnly => true;

		void ICollection<BidirectionalPair<TLeft, TRight>>.Add(BidirectionalPair<TLeft, TRight> item)
		{
			throw new NotSupportedException();
		}

		bool ICollection<BidirectionalPair<TLeft, TRight>>.Contains(BidirectionalPair<TLeft, TRight> item)
		{
			return ((ICollection<BidirectionalPair<TLeft, TRight>>)bimap).Contains(item);
		}

		bool ICollection<BidirectionalPair<TLeft, TRight>>.Remove(BidirectionalPair<TLeft, TRight> item)
		{
			throw new NotSupportedException();
		}

		void ICollection<BidirectionalPair<TLeft, TRight>>.CopyTo(BidirectionalPair<TLeft, TRight>[] array, int index)
		{
			((ICollection<BidirectionalPair<TLeft, TRight>>)bimap).CopyTo(array, index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
