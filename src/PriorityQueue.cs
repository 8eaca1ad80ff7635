using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Min-priority queue of positions for AStar, kept as a binary heap. Equal priorities come out in
/// the order they went in, so searches are repeatable. The same position may be queued twice.
/// </summary>
public class PriorityQueue
{
	private struct Entry
	{
		public Vector3 item;
		public int priority;
		public long order;
	}

	private List<Entry> heap = new List<Entry>();
	private long enqueued;

	public int Count
	{
		get { return heap.Count; }
	}

	public void Enqueue(Vector3 item, int priority)
	{
		heap.Add(new Entry { item = item, priority = priority, order = enqueued++ });
		int child = heap.Count - 1;
		while (child > 0)
		{
			int parent = (child - 1) / 2;
			if (!Before(heap[child], heap[parent]))
				break;
			Swap(child, parent);
			child = parent;
		}
	}

	public Vector3 Dequeue()
	{
		Vector3 best = heap[0].item;
		int last = heap.Count - 1;
		heap[0] = heap[last];
		heap.RemoveAt(last);

		int parent = 0;
		while (true)
		{
			int left = parent * 2 + 1;
			if (left >= heap.Count)
				break;
			int right = left + 1;
			int smallest = right < heap.Count && Before(heap[right], heap[left]) ? right : left;
			if (!Before(heap[smallest], heap[parent]))
				break;
			Swap(smallest, parent);
			parent = smallest;
		}

		return best;
	}

	private static bool Before(Entry a, Entry b)
	{
		return a.priority < b.priority || (a.priority == b.priority && a.order < b.order);
	}

	private void Swap(int a, int b)
	{
		Entry tmp = heap[a];
		heap[a] = heap[b];
		heap[b] = tmp;
	}
}
