using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace EvteNex.ClientInterface.Collections.Immutable {

    /// <summary>
    /// An immutable list implementation of list.
    /// </summary>
    internal sealed class ImmutableList<TValue> : IImmutableList<TValue> {

        /// <summary>
        /// Storage for the list of values.
        /// </summary>
        readonly TValue[] internalValues;


        /// <summary>
        /// Gets an empty list.
        /// </summary>
        /// <returns>An empty list.</returns>
        public static IImmutableList<TValue> Empty {
            // Every call returns the same shared instance, created on first use, so empty lists of
            // one element type can be compared by reference.
            get {
                return ImmutableList<TValue>.EMPTY.Value;
            }
        }


        /// <summary>
        /// The number of entries in this list.
        /// </summary>
        /// <returns>The number of entries in this list.</returns>
        public int Count {
            get {
                return internalValues.Length;
            }
        }


        /// <summary>
        /// Predicate to tell if the list is empty.
        /// </summary>
        /// <returns>True if the list is empty.</returns>
        public bool IsEmpty {
            get {
                return this.internalValues.Length == 0;
            }
        }


        /// <summary>
        /// Gets the <see cref="TValue"/> in this list at the specified index.
        /// </summary>
        /// <param name="index">The index of value to return.</param>
        /// <returns>The <see cref="TValue"/>.</returns>
        public TValue this[int index] {
            get {
                return this.internalValues[index];
            }
        }


        /// <inheritdoc />
        private ImmutableList() {
            // A zero-length array rather than null, so Count, IsEmpty and enumeration need no null
            // checks.
            this.internalValues = new TValue[0];
        }


        /// <inheritdoc />
        private ImmutableList(TValue[] values) {
            // The array is kept as given, not copied; callers must pass an array that nothing else
            // will write to afterwards.
            this.internalValues = values;
        }


        /// <inheritdoc />
        public IEnumerator<TValue> GetEnumerator() {
            // The cast is needed because a plain array's GetEnumerator is the non-generic one.
            return ((IEnumerable<TValue>)this.internalValues).GetEnumerator();
        }


        /// <inheritdoc />
        public int IndexOf(TValue value) {
            // Equality follows the element type's Equals; a missing value gives -1.
            return Array.IndexOf(this.internalValues, value);
        }


        /// <inheritdoc />
        public bool Contains(TValue value) {
            return Array.IndexOf(this.internalValues, value) >= 0;
        }


        /// <inheritdoc />
        public IImmutableList<TValue> With(TValue value) {
            // Appending copies the whole array, so adding n items one at a time costs O(n²) in
            // total; WithRange copies only once.
            var newValues = new TValue[this.internalValues.Length + 1];
            Array.Copy(this.internalValues, newValues, this.internalValues.Length);
            newValues[this.internalValues.Length] = value;
            return new ImmutableList<TValue>(newValues);
        }


        /// <inheritdoc />
        public IImmutableList<TValue> WithRange(IEnumerable<TValue> values) {
            if (values == null) {
                return this;
            }
            // The input is read exactly once here, so a lazy sequence is never enumerated twice.
            var add = values.ToArray();
            if (add.Length == 0) {
                return this;
            }
            // When this list is empty the new array is used as it is; ToArray has already made a
            // private copy.
            if (this.internalValues.Length == 0) {
                return new ImmutableList<TValue>(add);
            }

            var newValues = new TValue[this.internalValues.Length + add.Length];
            Array.Copy(this.internalValues, newValues, this.internalValues.Length);
            Array.Copy(add, 0, newValues, this.internalValues.Length, add.Length);
            return new ImmutableList<TValue>(newValues);
        }


        /// <inheritdoc />
        public IImmutableList<TValue> Without(TValue value) {
            // Only the first match is removed; with [a, b, a], Without(a) gives [b, a].
            var index = IndexOf(value);
            if (index<0) {
                return this;
            }
            var newLength = this.internalValues.Length - 1;
            // Removing the last element hands back the shared empty instance instead of allocating
            // a new one.
            if (newLength == 0) {
                return ImmutableList<TValue>.EMPTY.Value;
            }
            var newValues = new TValue[newLength];
            Array.Copy(this.internalValues, 0, newValues, 0, index);
            // Shifts the tail left by one; with length 4 and index 1, newLength is 3 and elements
            // 2..3 go to 1..2.
            Array.Copy(this.internalValues, index + 1, newValues, index, newLength - index);
            return new ImmutableList<TValue>(newValues);
        }


        /// <inheritdoc />
        public IImmutableList<TValue> WithoutRange(IEnumerable<TValue> values) {
            if (values == null) {
                return this;
            }
            if (this.internalValues.Length == 0) {
                return this;
            }
            // Each value in the removal list cancels one matching element, so duplicates are
            // removed as many times as they are listed.
            var remove = new List<TValue>(values);
            if (remove.Count == 0) {
                return this;
            }
            var newValues = new List<TValue>(this.internalValues.Length);
            foreach (var v in this.internalValues) {
                // List.Remove takes out the first equal entry, so removing [a] from [a, a] leaves
                // [a].
                if (!remove.Remove(v)) {
                    newValues.Add(v);
                }
            }
            if (newValues.Count == 0) {
                return ImmutableList<TValue>.EMPTY.Value;
            }
            return new ImmutableList<TValue>(newValues.ToArray());
        }


        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }


        /// <summary>
        /// The shared empty list.
        /// </summary>
        static readonly Lazy<ImmutableList<TValue>> EMPTY = new Lazy<ImmutableList<TValue>>(() => new ImmutableList<TValue>());

    }
}
