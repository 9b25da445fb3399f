/*
 * Heap elements must be comparable and keep their own position in HeapIndex.
 */
using System;

public interface IHeapItem<T> : IComparable<T> {
    int HeapIndex { get; set; }
}
