/*
 * Keeps each distinct item once, in a doubly linked list ordered by last insertion, with a
 * dictionary from item to node for direct lookup. InsertToHead and Remove keep the list and the
 * dictionary in step. Nodes are taken from ClassManager.CreateScript on an item's first insertion
 * and handed back through ReleaseScript when it is removed.
 */
using System.Collections.Generic;

/// <summary>
/// 双向链表缓存表：头部是最近放入的，尾部是最早放入的
/// </summary>
public class CMapList<T> where T : class, new()
{
    private DoubleLinkedListNode<T> head;
    private DoubleLinkedListNode<T> tail;
    private Dictionary<T, DoubleLinkedListNode<T>> findMap = new Dictionary<T, DoubleLinkedListNode<T>>();

    public int Size()
    {
        return findMap.Count;
    }

    /// <summary>
    /// 插入到头部，已存在则移到头部
    /// </summary>
    public void InsertToHead(T t, string content)
    {
        DoubleLinkedListNode<T> node = null;
        // A repeated item keeps its node and its first content string; only its place in the list
        // moves to the head.
        if (findMap.TryGetValue(t, out node))
        {
            Unlink(node);
        }
        else
        {
            node = Singleton<ClassManager>.Instance.CreateScript<DoubleLinkedListNode<T>>(content);
            node.t = t;
            node.nodeContent = content;
            findMap.Add(t, node);
        }
        // With A then B inserted, head is B and tail is A; inserting A again gives head A and tail
        // B.
        node.next = head;
        if (head != null)
        {
            head.prev = node;
        }
        head = node;
        if (tail == null)
        {
            tail = node;
        }
    }

    public void Remove(T t)
    {
        DoubleLinkedListNode<T> node = null;
        if (!findMap.TryGetValue(t, out node))
        {
            return;
        }
        Unlink(node);
        findMap.Remove(t);
        Singleton<ClassManager>.Instance.ReleaseScript(node);
    }

    /// <summary>
    /// 尾部（最早放入）的元素，空表为null
    /// </summary>
    public T GetBack()
    {
        return tail == null ? null : tail.t;
    }

    private void Unlink(DoubleLinkedListNode<T> node)
    {
        if (node.prev != null) node.prev.next = node.next; else head = node.next;
        if (node.next != null) node.next.prev = node.prev; else tail = node.prev;
        node.prev = node.next = null;
    }
}
