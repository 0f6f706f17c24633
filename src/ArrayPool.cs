/*
 * Keeps the last size items added in a fixed ring buffer, newest first. Add moves head forward and
 * writes there, overwriting the oldest slot once Count reaches size. Remove moves head back to
 * drop the newest entries. The indexer counts back from head, so index 0 is the item added last.
 */
using UnityEngine;

public class ArrayPool<T>
{
    private readonly T[] array;
    public int Count { get; private set; }
    private readonly int size;
    private int head = -1;

    public ArrayPool(int size)
    {
        this.size = size;
        array = new T[size];
        head = 0;
        this.Count = 0;
    }

    private void HeadMoveRight()
    {
        // Wraps once past the end. For example, size 3 with head 2 moves head to 0. Count stops
        // growing at size, after which every Add replaces the oldest entry.
        head++;
        if (head >= size)
        {
            head -= size;
        }

        if (Count < size)
        {
            Count++;
        }
    }

    private void HeadMoveLeft(int count = 1)
    {
        // Head moves by the full count even when Count is clamped to 0 below. For example, size 4,
        // head 1 and Remove(3) give -2, which wraps to 2.
        head -= count;
        Count -= count;
        if (head < 0)
        {
            head += size;
        }

        if (Count < 0)
        {
            Count = 0;
        }
    }

    /// <summary>
    /// Добавляет элемент в хранилище
    /// </summary>
    /// <param name="element">Добавляемый элемент</param>
    public void Add(T element)
    {
        HeadMoveRight();
        array[head] = element;
    }

    /// <summary>
    /// Удаляет указанное количество ячеек истории. 
    /// </summary>
    /// <param name="count">Если не указано, то удаляется 1 ячейка</param>
    public void Remove(int count = 1)
    {
        HeadMoveLeft(count);
    }

    /// <summary>
    /// Очищает всё хранилище
    /// </summary>
    public void Reset()
    {
        Count = 0;
        head = -1;
    }

    public T this[int index]
    {
        get
        {
            // Counts back from head and wraps once. For example, size 5, head 1 and index 3 give
            // -2, which becomes slot 3. Index is expected in 0..Count-1.
            int listIndex = head - index;
            if (listIndex < 0)
            {
                listIndex += size;
            }

            return array[listIndex];
        }
    }
}
