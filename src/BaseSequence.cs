/*
 * Keeps chunks in a linked list in the order they were added and hands them out one at a time
 * through a stored enumerator. Callers add chunks, call ReadyForEnumeration, then call Next until
 * it returns default(T). CurrentChunkIndex gives the zero-based position of the chunk just
 * returned.
 */
using System;
using System.Collections.Generic;

public class BaseSeqChunk<TYPE> : IBaseSeqChunk
{
    protected TYPE m_type;
    public TYPE Type { get { return m_type; } }
}

public class BaseSequence<T> where T : IBaseSeqChunk
{
    private LinkedList<T> m_chunkList;

    public BaseSequence()
    {
        m_chunkList = new LinkedList<T>();
    }

    //Field
    private LinkedList<T>.Enumerator m_listEnum;
    private int m_curChunkIndex;
    public int CurrentChunkIndex { get { return m_curChunkIndex; } }
    public int Count
    {
        get { return m_chunkList.Count; }
    }

    // Method
    public void AddSequenceChunk(T chunk)
    {
        m_chunkList.AddLast(chunk);
    }

    /// <summary>
    /// Call this before Next and again after adding chunks, because a LinkedList enumerator throws
    /// once the list changes. Setting the index to -1 makes the first Next report index 0.
    /// </summary>
    public void ReadyForEnumeration()
    {
        m_listEnum = m_chunkList.GetEnumerator();
        m_curChunkIndex = -1;
    }

    public T Next()
    {
        if (m_listEnum.MoveNext())
        {
            ++m_curChunkIndex;
            return m_listEnum.Current;
        }
        else
        {
            // When the list runs out the index goes back to -1, and for reference-type chunks the
            // null return marks the end.
            m_curChunkIndex = -1;
            return default(T);
        }
    }
}
