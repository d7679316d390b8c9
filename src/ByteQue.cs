/*
 * A FIFO of byte arrays shared across threads: every member locks the inner queue, so Enqueue,
 * Dequeue, Count and Clear never interleave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ByteQue
{
    Queue<byte[]> DataQueList = new Queue<byte[]>();

    public ByteQue()
    {

    }

    public int Count
    {
        get
        {
            lock (DataQueList)
            {
                return DataQueList.Count;
            }
        }
    }

    public void Clear()
    {
        lock (DataQueList)
        {
            DataQueList.Clear();
        }
    }

    public void Enqueue(byte[] _data)
    {
        lock (DataQueList)
        {
            // New data is dropped silently once more than 100 arrays are held, so at most 101 fit.
            if (DataQueList.Count > 100)
            {
                return;
            }

            DataQueList.Enqueue(_data);
        }
    }

    public byte[] Dequeue()
    {
        lock (DataQueList)
        {
            // Queue.Dequeue throws InvalidOperationException when empty, so callers should check
            // Count first.
            return DataQueList.Dequeue();
        }
    }
}
