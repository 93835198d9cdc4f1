using System;
using System.Collections;
using System.Collections.Generic;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.Collections
{
	/// <summary>
	/// A map that allows lookup by associated types in either direction.
	/// </summary>
	/// <typeparam name="TLeft">The left type.</typeparam>
	/// <typeparam name="TRight">The right type.</typeparam>
	internal sealed class BiMap<TLeft, TRight> : IBiMap<TLeft, TRight>, ICollection<BidirectionalPair<TLeft, TRight>>, IBiMap, ICollection
	{
		/// <summary>
		/// The lock object is created only when ICollection.SyncRoot is first read.
		/// </summary>
		private readonly Lazy<object> syncRoot = new Lazy<object>(() => new object()); 

		/// <summary>
		/// Both dictionaries must always hold the same pairs in mirror form; every change goes
		/// through Insert or Remove to keep them in step.
		/// </summary>
		private readonly Dictionary<TLeft, TRight> leftMap = new Dictionary<TLeft, TRight>();
		private readonly Dictionary<TRight, TLeft> rightMap = new Dictionary<TRight, TLeft>();

		public BiMap()
		{
		}

		/// <summary>
		/// Goes through Insert, not Add, so a duplicate left or right throws the dictionary's
		/// ArgumentException and a null right fails there rather than with ArgumentNullException.
		/// </summary>
		public BiMap(IEnumerable<BidirectionalPair<TLeft, TRight>> enumerable)
		{
			if (enumerable == null)
			{
				throw new ArgumentNullException(nameof(enumerable));
			}

			foreach (var pair in enumerable)
			{
				Insert(pair.Left, pair.Right);
			}
		}

		/// <summary>
		/// Left and right maps always have equal size, so either count serves.
		/// </summary>
		public int Count => leftMap.Count;

		/// <summary>
		/// Determines whether the mapping contains a specified left key.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns><c>true</c> if the right contains the specified key, otherwise <c>false</c>.</returns>
		public bool ContainsLeft(TLeft left)
		{
			return leftMap.ContainsKey(left);
		}

		/// <summary>
		/// Determines whether the mapping contains a specified right key.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns><c>true</c> if the right contains the specified key, otherwise <c>false</c>.</returns>
		public bool ContainsRight(TRight right)
		{
			return rightMap.ContainsKey(right);
		}

		/// <summary>
		/// Gets the associated left element.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns>The corresponding left element.</returns>
		/// <exception cref="KeyNotFoundException">If <paramref name="right"/> does not exist.</exception>
		public TLeft GetLeft(TRight right)
		{
			return rightMap[right];
		}

		/// <summary>
		/// Gets the associated right element.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns>The corresponding right element.</returns>
		/// <exception cref="KeyNotFoundException">If <paramref name="left"/> does not exist.</exception>
		public TRight GetRight(TLeft left)
		{
			return leftMap[left];
		}

		/// <summary>
		/// Tries to get the corresponding left value.
		/// </summary>
		/// <param name="right">The right value.</param>
		/// <param name="result">The corresponding left value.</param>
		/// <returns><c>true</c> if the right value exists in the mapping, otherwise <c>false</c></returns>
		public bool TryGetLeft(TRight right, out TLeft result)
		{
			return rightMap.TryGetValue(right, out result);
		}

		/// <summary>
		/// Tries to get the corresponding right value.
		/// </summary>
		/// <param name="left">The left value.</param>
		/// <param name="result">The corresponding right value.</param>
		/// <returns><c>true</c> if the left value exists in the mapping, otherwise <c>false</c></returns>
		public bool TryGetRight(TLeft left, out TRight result)
		{
			return leftMap.TryGetValue(left, out result);
		}

		/// <summary>
		/// Add a new pair to the mapping.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <param name="right">The right key.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="left"/> or <paramref name="right"/> are <c>null</c>.</exception>
		/// <exception cref="ArgumentException">If <paramref name="left"/> or <paramref name="right"/> have already been added to the mapping.</exception>
		public void Add(TLeft left, TRight right)
		{
			if (left == null)
			{
				throw new ArgumentNullException(nameof(left));
			}

			if (right == null)
			{
				throw new ArgumentNullException(nameof(right));
			}

			// Both keys are checked before either map is touched, so a rejected pair leaves the
			// two maps unchanged.
			if (leftMap.ContainsKey(left))
			{
				throw new ArgumentException($"Mapping for {left} already exists.");
			}

			if (rightMap.ContainsKey(right))
			{
				throw new ArgumentException($"Mapping for {right} already exists.");
			}

			Insert(left, right);
		}

		/// <summary>
		/// Removes a pair from the mapping.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <returns>Returns <c>true</c> if <paramref name="left"/> existed in the mappping, otherwise returns <c>false</c>.</returns>
		public bool RemoveLeft(TLeft left)
		{
			TRight right;

			if (!leftMap.TryGetValue(left, out right))
			{
				return false;
			}

			Remove(left, right);
			return true;
		}

		/// <summary>
		/// Removes a pair from the mapping.
		/// </summary>
		/// <param name="right">The right key.</param>
		/// <returns>Returns <c>true</c> if <paramref name="right"/> existed in the mappping, otherwise returns <c>false</c>.</returns>
		public bool RemoveRight(TRight right)
		{
			TLeft left;

			if (!rightMap.TryGetValue(right, out left))
			{
				return false;
			}

			Remove(left, right);
			return true;
		}

		/// <summary>
		/// Removes all keys from the mapping.
		/// </summary>
		public void Clear()
		{
			leftMap.Clear();
			rightMap.Clear();
		}

		public IEnumerator<BidirectionalPair<TLeft, TRight>> GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// If the second Add throws, the first map keeps the entry and the maps fall out of step;
		/// callers must rule out duplicates first.
		/// </summary>
		private void Insert(TLeft left, TRight right)
		{
			leftMap.Add(left, right);
			rightMap.Add(right, left);
		}

		private void Remove(TLeft left, TRight right)
		{
			leftMap.Remove(left);
			rightMap.Remove(right);
		}

		bool IBiMap.IsReadOnly { get { return false; } }

		bool IBiMap.ContainsLeft(object left)
		{
			return ContainsLeft((TLeft)left);
		}

		bool IBiMap.ContainsRight(object right)
		{
			return ContainsRight((TRight)right);
		}

		void IBiMap.Add(object left, object right)
		{
			Add((TLeft) left, (TRight) right);
		}

		bool IBiMap.RemoveLeft(object left)
		{
			return RemoveLeft((TLeft)left);
		}

		bool IBiMap.RemoveRight(object right)
		{
			return RemoveRight((TRight)right);
		}

		object IBiMap.GetLeft(object right)
		{
			return GetLeft((TRight) right);
		}

		object IBiMap.GetRight(object left)
		{
			return GetRight((TLeft) left);
		}

		bool IBiMap.TryGetLeft(object right, out object result)
		{
			TLeft left;
			var found = TryGetLeft((TRight) right, out left);
			result = left;
			return found;
		}

		bool IBiMap.TryGetRight(object left, out object result)
		{
			TRight right;
			var found = TryGetRight((TLeft) left, out right);
			result = right;
			return found;
		}

		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return syncRoot.Value; } }

		/// <summary>
		/// Supports arrays of the pair type directly, and object arrays by boxing each pair; other
		/// element types are rejected.
		/// </summary>
		void ICollection.CopyTo(Array array, int index)
		{
			array.CheckBounds(index, leftMap.Count);

			if (array.Rank != 1)
			{
				throw new ArgumentException("Multidimensional arrays are not supported.");
			}

			var outputs = array as BidirectionalPair<TLeft, TRight>[];

			if (outputs != null)
			{
				CopyTo(outputs, index);
				return;
			}

			var generic = array as object[];

			if (generic == null)
			{
				throw new ArgumentException("Invalid array type.");
			}

			foreach (var pair in leftMap)
			{
				generic[index] = new BidirectionalPair<TLeft, TRight>(pair.Key, pair.Value);
				index++;
			}
		}

		/// <summary>
		/// Does no bounds check of its own; the generic CopyTo path relies on the array indexer to
		/// throw on overflow.
		/// </summary>
		private void CopyTo(BidirectionalPair<TLeft, TRight>[] array, int offset)
		{
			foreach (var pair in leftMap)
			{
				array[offset] = new BidirectionalPair<TLeft, TRight>(pair.Key, pair.Value);
				offset++;
			}
		}

		bool ICollection<BidirectionalPair<TLeft, TRight>>.IsReadOnly => false;

		void ICollection<BidirectionalPair<TLeft, TRight>>.Add(BidirectionalPair<TLeft, TRight> item)
		{
			Add(item.Left, item.Right);
		}

		bool ICollection<BidirectionalPair<TLeft, TRight>>.Contains(BidirectionalPair<TLeft, TRight> item)
		{
			TRight right;
			return leftMap.TryGetValue(item.Left, out right) && EqualityComparer<TRight>.Default.Equals(right, item.Right);
		}

		bool ICollection<BidirectionalPair<TLeft, TRight>>.Remove(BidirectionalPair<TLeft, TRight> item)
		{
			TRight right;

			// Removes only when the stored right equals the given right, so a pair with a matching
			// left but a different right is left in place.
			if (leftMap.TryGetValue(item.Left, out right) && EqualityComparer<TRight>.Default.Equals(right, item.Right))
			{
				Remove(item.Left, item.Right);
				return true;
			}

			return false;
		}

		void ICollection<BidirectionalPair<TLeft, TRight>>.CopyTo(BidirectionalPair<TLeft, TRight>[] array, int index)
		{
			CopyTo(array, index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Enumerates in left-map order and builds a new pair for each entry, so changes made
		/// during enumeration surface through the dictionary's enumerator.
		/// </summary>
		private struct Enumerator : IEnumerator<BidirectionalPair<TLeft, TRight>>
		{
			private readonly BiMap<TLeft, TRight> instance;
			private readonly IEnumerator<KeyValuePair<TLeft, TRight>> enumerator;

			public BidirectionalPair<TLeft, TRight> Current
			{
				get
				{
					return new BidirectionalPair<TLeft, TRight>(enumerator.Current.Key, enumerator.Current.Value);
				}
			}

			public Enumerator(BiMap<TLeft, TRight> instance)
			{
				this.instance = instance;
				enumerator = instance.leftMap.GetEnumerator();
			}

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}

			public void Reset()
			{
				enumerator.Reset();
			}

			public void Dispose()
			{
				enumerator.Dispose();
			}

			/// <summary>
			/// The non-generic Current yields the same BidirectionalPair as the generic Current.
			/// </summary>
			object IEnumerator.Current => Current;
		}
	}
}
