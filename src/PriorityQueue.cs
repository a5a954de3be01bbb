using System.Collections.Generic;

namespace zentalin.Util
{
	/// <summary>
	/// Binary heap kept in a list. Top is the element the comparer ranks greatest; null ranks
	/// below everything and is never passed to the comparer. getValue(i) and Pop(i) address heap
	/// slot i, so Pop(i) refills slot i with another element. Top and Pop on an empty queue return
	/// default(T).
	/// </summary>
	public class PriorityQueue<T>
	{
		private readonly List<T> heap = new List<T>();
		private readonly IComparer<T> comparer;

		public PriorityQueue(IComparer<T> comparer)
		{
			this.comparer = comparer != null ? comparer : Comparer<T>.Default;
		}

		public int Count
		{
			get { return heap.Count; }
		}

		public bool isEmpty()
		{
			return heap.Count == 0;
		}

		public void Clear()
		{
			heap.Clear();
		}

		public T getValue(int index)
		{
			return heap[index];
		}

		public T Top()
		{
			return heap.Count == 0 ? default(T) : heap[0];
		}

		public void Push(T item)
		{
			heap.Add(item);
			siftUp(heap.Count - 1);
		}

		public T Pop()
		{
			return heap.Count == 0 ? default(T) : Pop(0);
		}

		public T Pop(int index)
		{
			T removed = heap[index];
			int last = heap.Count - 1;
			heap[index] = heap[last];
			heap.RemoveAt(last);
			if (index < last)
			{
				// The moved element goes up if it outranks its parent, otherwise down.
				siftDown(siftUp(index));
			}
			return removed;
		}

		private int compare(T a, T b)
		{
			if (a == null && b == null) return 0;
			if (a == null) return -1;
			if (b == null) return 1;
			return comparer.Compare(a, b);
		}

		private int siftUp(int i)
		{
			while (i > 0)
			{
				int parent = (i - 1) / 2;
				if (compare(heap[i], heap[parent]) <= 0)
				{
					break;
				}
				swap(i, parent);
				i = parent;
			}
			return i;
		}

		private void siftDown(int i)
		{
			int n = heap.Count;
			while (true)
			{
				int best = i;
				int left = 2 * i + 1;
				int right = left + 1;
				if (left < n && compare(heap[left], heap[best]) > 0) best = left;
				if (right < n && compare(heap[right], heap[best]) > 0) best = right;
				if (best == i)
				{
					return;
				}
				swap(i, best);
				i = best;
			}
		}

		private void swap(int a, int b)
		{
			T tmp = heap[a];
			heap[a] = heap[b];
			heap[b] = tmp;
		}
	}
}
