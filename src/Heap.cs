/*
 * Binary heap of the path search's open set: RemoveFirst gives the item that compares lowest.
 * Each item keeps its own place in HeapIndex.
 */
public class Heap<T> where T : IHeapItem<T> {
	T[] items;
	int count;

	public Heap(int maxSize) {
		items = new T[maxSize];
	}

	public int Count {
		get { return count; }
	}

	public void Add(T item) {
		item.HeapIndex = count;
		items[count] = item;
		count++;
		SortUp(item);
	}

	public T RemoveFirst() {
		T first = items[0];
		count--;
		items[0] = items[count];
		items[0].HeapIndex = 0;
		SortDown(items[0]);
		return first;
	}

	/// <summary>
	/// Moves up an item whose cost has fallen.
	/// </summary>
	public void UpdateItem(T item) {
		SortUp(item);
	}

	/// <summary>
	/// Whether the item is in the heap; its HeapIndex may be left over from an earlier search.
	/// </summary>
	public bool Contains(T item) {
		return item.HeapIndex >= 0 && item.HeapIndex < count && Equals(items[item.HeapIndex], item);
	}

	void SortUp(T item) {
		while (item.HeapIndex > 0) {
			T parent = items[(item.HeapIndex - 1) / 2];
			if (item.CompareTo(parent) >= 0) {
				return;
			}
			Swap(item, parent);
		}
	}

	void SortDown(T item) {
		for (;;) {
			int left = item.HeapIndex * 2 + 1;
			int right = left + 1;
			if (left >= count) {
				return;
			}
			T child = (right < count && items[right].CompareTo(items[left]) < 0) ? items[right] : items[left];
			if (child.CompareTo(item) >= 0) {
				return;
			}
			Swap(item, child);
		}
	}

	void Swap(T a, T b) {
		items[a.HeapIndex] = b;
		items[b.HeapIndex] = a;
		int index = a.HeapIndex;
		a.HeapIndex = b.HeapIndex;
		b.HeapIndex = index;
	}
}
