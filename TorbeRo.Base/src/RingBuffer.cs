/*
 * Fixed-size buffer that keeps the most recent items: once full, Add overwrites the oldest slot,
 * and Enumerate yields items from oldest to newest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class RingBuffer<T>
{

    private readonly T[] items;
    private int position;
    private bool wrapped;

    public RingBuffer(int size)
    {
        items = new T[size];
        position = 0;
    }

    public void Add(T obj)
    {
        items[position++] = obj;
        if (position == items.Length)
        {
            position = 0;
            wrapped = true;
        }
    }

    public IEnumerable<T> Enumerate()
    {
        int i;
        // After wrapping, position marks the oldest item, so enumeration reads from position to
        // the end and then from 0. For example, size 3 after adding a, b, c, d yields b, c, d.
        if (wrapped)
            for (i = position; i < items.Length; ++i)
                yield return items[i];

        for (i = 0; i < position; ++i)
            yield return items[i];
    }

    public String JoinItems()
    {
        StringBuilder builder = new StringBuilder();
        foreach (T c in Enumerate())
        {
            builder.Append(c.ToString());
        }
        return builder.ToString();
    }
}
