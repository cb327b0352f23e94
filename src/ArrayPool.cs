/*
 * Reuses arrays through 16 queues indexed by the bit length of a size. Alloc rounds a request up
 * to a power of two and dequeues from the matching queue. Collect files a returned array by its
 * own length, so any array in a queue covers every request routed there.
 */
using System.Collections.Generic;

public class ArrayPool<T>
{
    public const int MAX_COUNT = 16;

    private Queue<T[]>[] pool = new Queue<T[]>[MAX_COUNT];

    public ArrayPool()
    {
        for (int i = 0; i < MAX_COUNT; ++i)
        {
            pool[i] = new Queue<T[]>();
        }
    }

    public int NextPowerOfTwo(int v)
    {
        v--;
        v |= v >> (MAX_COUNT);
        v |= v >> (8);
        v |= v >> (4);
        v |= v >> (2);
        v |= v >> (1);
        return ++v;
    }

    public T[] Alloc(int n)
    {
        // For example, n=5 gives v=8 and slot 4. Requests of 2^15 or more skip the pool and get
        // exactly n elements.
        int v = NextPowerOfTwo(n);
        int slot = GetSlot(v);

        if (slot >= 0 && slot < MAX_COUNT)
        {
            Queue<T[]> queue = pool[slot];

            if (queue.Count > 0)
            {
                return queue.Dequeue();
            }

            return new T[v];
        }

        return new T[n];
    }

    public void Collect(T[] buffer)
    {
        if (buffer == null) return;

        int slot = GetSlot(buffer.Length);

        if (slot >= 0 && slot < MAX_COUNT)
        {
            pool[slot].Enqueue(buffer);
        }
    }

    private int GetSlot(int value)
    {
        int c = 0;
        for (; value > 0; value >>= 1)
        {
            ++c;
        }
        return c;
    }
}
