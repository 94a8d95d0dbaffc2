using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace TORRELIO.Common
{
	/// <summary>Wrapper for read-only list. Provides a read-only view without btransfer of ownership.</summary>
	/// <typeparam name="T">The ListPart type.</typeparam>
    public class ReadOnlyListSegment<T> : IReadOnlyList<T>
    {
        #region Constructors, Destroctor

        /// <summary>Initializes a new instance of the ReadOnlyListSegment class.</summary>
        /// <param name="list">The list that holds the values.</param>
        /// <param name="offset">The zero-based offset in this list at which the ReadOnlyListSegment object begins.</param>
        /// <param name="count">The number of elements in the ReadOnlyListSegment object.</param>
        /// <exception cref="ArgumentNullException">The name parameter is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The offset parameter or the count parameter is out of range.</exception>
        public ReadOnlyListSegment(IReadOnlyList<T> list, Int32 offset, Int32 count)
        {
            // The segment keeps a reference, not a copy, so later changes to the source list show
            // through the view.
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            // The offset must point at an existing element, so an empty source list always throws
            // here, even with count 0.
            if ((offset < 0) || (offset >= list.Count))
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            // For example, with a source list of 5 items, offset 3 allows a count from 0 to 2.
            if ((count < 0) || (offset + count > list.Count))
			{
				throw new ArgumentOutOfRangeException("count");
			}

            this.count = count;
            this.list = list;
			this.offset = offset;
		}
		#endregion

		#region Public Methods and Operators

		/// <summary>Returns an enumerator that iterates through the collection.</summary>
		/// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.</returns>
        public IEnumerator<T> GetEnumerator()
		{
			// Enumeration goes through this segment's indexer and Count, so only the segment's
			// elements are visited.
			return new Enumerator<T>(this);
		}

		/// <summary>Returns an enumerator that iterates through a collection.</summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
		{
			return new Enumerator<T>(this);
		}
		#endregion

		#region Implicit/Explicit Interface Methods

		/// <summary>Gets the element at the specified index in the read-only list.</summary>
		/// <returns>The element at the specified index in the read-only list.</returns>
		/// <param name="index">The zero-based index of the element to get.</param>
        public T this[Int32 index]
		{
			get
			{
                // Segment index 0 maps to source index offset.
                return this.list[this.offset + index];
			}
		}

		/// <summary>Gets the number of elements in the segment.</summary>
		public Int32 Count
		{
			get
			{
				return this.count;
			}
		}
		#endregion

		#region Private Types

        /// <summary>
        /// It is generic over S so it can walk any read-only list; here it is always given the
        /// segment itself.
        /// </summary>
        private class Enumerator<S> : IEnumerator<S>
		{
			#region Constructors, Destroctor

            /// <summary>Initializes a new instance of the Enumerator class.</summary>
            public Enumerator(IReadOnlyList<S> list)
			{
                this.list = list;
			}
			#endregion

			#region Public Methods and Operators

            /// <summary>Returns the element in the collection at the current position of the enumerator.</summary>
            /// <returns>The element in the collection at the current position of the enumerator.</returns>
            public S Current
            {
                get
                {
                    return this.list[this.current];
                }
            }

            /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
            public void Dispose()
            {
                // This method is required by the Interface but not used here.
            }

            /// <summary>Advances the enumerator to the next element of the collection.</summary>
            /// <returns>true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.</returns>
            public Boolean MoveNext()
            {
                // current starts at -1, so the first call moves to index 0. An empty segment
                // returns false at once.
                this.current++;
                return this.current < this.list.Count;
            }

			/// <summary>Sets the enumerator to its initial position, which is before the first element in the collection.</summary>
			public void Reset()
            {
                this.current = -1;
			}
			#endregion

			#region Explicit Interface Properties

			/// <summary>Gets the element in the collection at the current position of the enumerator.</summary>
			/// <returns>The element in the collection at the current position of the enumerator.</returns>
			object IEnumerator.Current
			{
                get
				{
					return Current;
				}
			}
			#endregion

			#region Private Fields

            private Int32 current = -1;
            private readonly IReadOnlyList<S> list;
			#endregion
		}
		#endregion

		#region Private Fields

		private readonly Int32 count;
        private readonly IReadOnlyList<T> list;
		private readonly Int32 offset;
		#endregion
	}
}
