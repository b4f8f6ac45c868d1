/*
 * Keeps one ClassPool per BaseClass subtype, keyed by Type and stored as object, so CreateScript
 * and ReleaseScript cast it back to ClassPool<T> for the same T.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClassManager : Singleton<ClassManager>
{
    public Dictionary<Type, object> pools = new Dictionary<Type, object>();

    public int poolsCount => pools.Count;

    /// <summary>
    /// 创建一个对象池
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T CreateScript<T>(params object[] items) where T : BaseClass, new()
    {
        // 没有存储该类型的对象池,加入该类型的对象池
        if (!pools.ContainsKey(typeof(T)))
        {
            // The pool is created lazily on the first request for this type, with 10 prebuilt
            // instances.
            pools.Add(typeof(T), new ClassPool<T>(10));
        }
        return (pools[typeof(T)] as ClassPool<T>).Spawn(items);
    }
    /// <summary>
    /// 进行回收
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="baseClass"></param>
    public void ReleaseScript<T>(T baseClass) where T : BaseClass, new()
    {
        // Only CreateScript creates pools, so releasing a type that was never spawned logs an
        // error and the object is dropped.
        if (!pools.ContainsKey(typeof(T)))
        {
            Debug.LogError("待回收对象 " + baseClass.GetType() + " 无法回收，因为没有相应对象池");
            return;
        }
        (pools[typeof(T)] as ClassPool<T>).Recycle(baseClass);
    }
}
