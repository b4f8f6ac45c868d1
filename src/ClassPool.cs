/*
 * Reuses BaseClass objects through a stack: Spawn pops or creates an object and starts it, and
 * Recycle releases it and pushes it back, so the most recently recycled object is handed out
 * first.
 */
using System.Collections.Generic;

/// <summary>
/// 回收机制，对象池
/// </summary>
public class ClassPool<T> where T : BaseClass, new()
{
    protected int InitCount;
    protected int m_NoRecycleCount = 0;
    public Stack<T> m_Pool = new Stack<T>();

    public ClassPool(int InitCount = 10)
    {
        this.InitCount = InitCount;
        for(int i = 0; i < InitCount;i ++)
        {
            m_Pool.Push(new T());
        }
    }
    
    /// <summary>
    /// 拿走类
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public T Spawn(params object[] param)
    {
        // m_NoRecycleCount is the number of spawned objects not yet recycled.
        m_NoRecycleCount++;
        T item = null;
        if (m_Pool.Count <= 0)
        {
            item = new T();
        }
        else
        {
            item = m_Pool.Pop();
        }
        // Awake and its parameters apply only to an object's first spawn, while Start runs on
        // every spawn.
        if(!item.isAwake)
        {
            item.Awake(param);

        }
        item.Start();
        return item;
    }
    /// <summary>
    /// 回收
    /// </summary>
    /// <param name="obj"></param>
    public void Recycle(T obj)
    {
        m_NoRecycleCount--;
        // Release runs before the push, so every object waiting in the stack is already reset.
        obj.Release();
        m_Pool.Push(obj);
    }
}
