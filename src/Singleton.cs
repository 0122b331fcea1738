/*
 * Holds one instance of T per closed generic type, built by the static constructor; Clear swaps it
 * for a fresh instance.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    public static T Instance { get; private set; }

    static Singleton()
    {
        if (Singleton<T>.Instance == null)
        {
            Singleton<T>.Instance = new T();
        }
    }

    public virtual void Clear()
    {
        Singleton<T>.Instance = null;
        Singleton<T>.Instance = new T();
    }
}
