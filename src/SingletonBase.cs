/*
 * Gives a shared component of type T. Each access searches the scene, and if none exists it
 * creates a GameObject named after T, adds T to it and keeps it across scene loads.
 */
using UnityEngine;

public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T _Instance
    {
        get
        {
            _instance = (T)FindObjectOfType(typeof(T));
            if (_instance == null)
            {
                GameObject container = new GameObject();
                container.name = typeof(T).ToString();
                _instance = container.AddComponent<T>();
                DontDestroyOnLoad(container);
            }

            return _instance;
        }
    }
}
