/*
 * Gives each MonoBehaviour subclass T a static Instance, which the first Awake sets; later copies
 * only log an error and leave Instance unchanged.
 */
using UnityEngine;
/// <summary>
/// 泛型单例
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    protected static T instance;
    public static T Instance
    {
        get
        {
            return instance;
        }
    }

    public virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
        else
        {
            Debug.LogError("Get a second instance of this class" + GetType());
        }
    }
}
