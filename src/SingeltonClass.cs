using UnityEngine;

/// <summary>
/// Base of the managers that live for the whole program: one instance, kept across scene reloads.
/// </summary>
public class SingeltonClass<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        // The copy that a scene reload builds again gives way to the one already kept.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}
