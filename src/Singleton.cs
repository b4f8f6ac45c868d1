/*
 * Creates one T for each closed generic type through Activator.CreateInstance the first time
 * Instance is read, and returns that object.
 */
using UnityEngine;


public class Singleton<T> where T : new()
{

    private static T m_Instance;
    public static T Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = System.Activator.CreateInstance<T>();
            return m_Instance;
        }
    }
}
