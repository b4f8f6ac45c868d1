using System;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
public class ThreadItem : BaseClass
{
    public ThreadType type;
    public Thread thread;
    public ThreadFunction function;
    public ThreadEndFunction endFunction;
    public object[] paramaters;
    public UnityEngine.Object lockObject;
    public bool isStopExect;
    /// <summary>
    /// The function is called repeatedly until stopped or until it throws. Holding the lock for the
    /// whole loop makes threads that share a LockType run one after another. endFunction runs on
    /// the worker thread.
    /// </summary>
    public void Run()
    {
        if (lockObject == null)
        {
            ExectFunctionLoop();
        }
        else
        {
            lock (lockObject)
            {
                ExectFunctionLoop();
            }
        }
        //结束线程操作
        endFunction(type);
    }

    private void ExectFunctionLoop()
    {
        while (true)
        {
            try
            {
                function(type, paramaters);
                // The flag is checked only after a call returns, so the function runs at least
                // once and a call in progress always finishes.
                if (isStopExect) break;
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
                // An exception ends the loop, but endFunction is still called.
                break;
            }
        }
    }

    public override void Release()
    {
        base.Release();
        type = ThreadType.none;
        thread = null;
        function = null;
        paramaters = null;
        lockObject = null;
        isStopExect = false;
    }
}
public class ThreadManager : MonoSingleton<ThreadManager>
{
    private Dictionary<ThreadType, ThreadItem> threadDic = new Dictionary<ThreadType, ThreadItem>();
    private Dictionary<LockType, UnityEngine.Object> lockDic = new Dictionary<LockType, UnityEngine.Object>();
    /// <summary>
    /// 初始化数据
    /// </summary>
    public void Init()
    {
        // One lock object per LockType below end. LockType.end has none, so it means no lock.
        for (int i = 0; i < (int)LockType.end; i++)
        {
            lockDic.Add((LockType)i, new UnityEngine.Object());
        }
    }
    /// <summary>
    /// 开启单个线程
    /// </summary>
    /// <param name="threadType"></param>
    /// <param name="callBack"></param>
    /// <param name="isBackGround"></param>
    /// <param name="priority"></param>
    /// <param name="isJoin"></param>
    /// <param name="lockType"></param>
    /// <param name="items"></param>
    public void StartThread(ThreadType threadType, ThreadFunction callBack, bool isBackGround = false, ThreadPriority priority = ThreadPriority.Normal,
        bool isJoin = false, LockType lockType = LockType.end, params object[] items)
    {
        ThreadItem th = null;
        Thread thread = null;
        // The table and its pooled items are shared with the workers' end callbacks.
        lock (threadDic)
        {
            // A type can be started again only after its previous thread has ended and been removed.
            if (threadDic.TryGetValue(threadType, out th) && th != null)
            {
                Debug.Log("已经存在此类型的线程，请先释放原线程后再申请！！ " + threadType.ToString());
                return;
            }
            //开始加载
            th = Singleton<ClassManager>.Instance.CreateScript<ThreadItem>();
            th.type = threadType;
            th.function = callBack;
            th.endFunction = EndExectFunction;

            UnityEngine.Object obj = null;
            lockDic.TryGetValue(lockType, out obj);
            th.lockObject = obj;
            th.isStopExect = false;
            th.paramaters = items;
            // Kept here too: the end callback may release the item before Join is reached.
            thread = th.thread = new Thread(th.Run);
            th.thread.IsBackground = isBackGround;

            // Registered before Start so the end callback on the worker can find it.
            threadDic.Add(threadType, th);
            th.thread.Priority = priority;
        }
        th.thread.Start();
        //阻塞住当前线程，知道该线程执行完毕
        if (isJoin)
        {
            // Blocks the caller until the loop exits and endFunction has run.
            thread.Join();
        }
    }
    /// <summary>
    /// 关闭线程
    /// </summary>
    /// <param name="threadType"></param>
    public void StopThread(ThreadType threadType)
    {
        ThreadItem th = null;
        lock (threadDic)
        {
            if (!threadDic.TryGetValue(threadType, out th) || th == null)
            {
                Debug.Log("未找到要终止的线程： " + threadType.ToString());
                return;
            }
            // Only sets the flag; the thread ends after its current call.
            th.isStopExect = true;
        }
    }
    /// <summary>
    /// 线程结束的回调
    /// </summary>
    /// <param name="threadType"></param>
    private void EndExectFunction(ThreadType threadType)
    {
        ThreadItem th = null;
        lock (threadDic)
        {
            // Only the ending worker's own item is released: after ClearAllThread the type may be
            // gone, or hold a newer thread's item.
            if (!threadDic.TryGetValue(threadType, out th) || th == null || th.thread != Thread.CurrentThread)
            {
                Debug.Log("线程已经被释放 " + threadType.ToString());
                return;
            }
            Singleton<ClassManager>.Instance.ReleaseScript(th);
            threadDic.Remove(threadType);
        }
    }
    /// <summary>
    /// 清除所有线程
    /// </summary>
    public void ClearAllThread()
    {
        lock (threadDic)
        {
            foreach (ThreadItem item in threadDic.Values)
            {
                // Each thread is told to stop after its current call; its item stays with the
                // worker, which may still be running it, and is not recycled.
                item.isStopExect = true;
            }
            threadDic.Clear();
        }
    }

    public int GetExectThreadCount()
    {
        lock (threadDic)
        {
            return threadDic.Count;
        }
    }
}
